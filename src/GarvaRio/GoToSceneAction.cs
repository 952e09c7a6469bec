/*
 * Button behaviour that switches to the scene named by destination through SceneController when
 * its UIButton is clicked.
 */
using UnityEngine;

namespace GarvaRio
{
    [RequireComponent(typeof(UIButton))]
    public class GoToSceneAction : MonoBehaviour {
        [Header("Wire Deps")]

        public SceneName destination;


        [HideInInspector] public UIButton uiButton;

        void Awake()
        {
            uiButton = GetComponent<UIButton>();
        }

        void Start()
        {
            // Subscribes in Start, after Awake has fetched uiButton. The handler is removed again
            // in OnDestroy.
            uiButton.OnClick += handleClick;
        }

        void OnDestroy()
        {
            uiButton.OnClick -= handleClick;
        }

        private void handleClick()
        {
            SceneController.Instance.GoTo(destination);
        }
    }
}
