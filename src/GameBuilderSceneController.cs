/*
 * Scene root for the game builder: it keeps a static instance, finds the StateController and
 * BuildManager on the same object, gives the overlay the UI camera, then opens the canvas in
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;
using GarvaRio;
using GameBuilder;

public class GameBuilderSceneController : MonoBehaviour {
    public static GameBuilderSceneController Instance;

    [Header ("Wire Deps")]
    public Camera uiCamera;
    public Map mapMode;

    [HideInInspector]
    public StateController stateController;

    [HideInInspector]
    public BuildManager buildManager;

    void Awake () {
        if (Instance == null) {
            Instance = this;
        }

        stateController = GetComponent<StateController> ();
        buildManager = GetComponent<BuildManager> ();
        OverlayController.Instance.SetUICamera (uiCamera);
    }

    void Start () {
       ClashCanvas.Instance.TryOpen ();
    }
}
