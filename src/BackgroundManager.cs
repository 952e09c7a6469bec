/*
 * Keeps one BackgroundManager alive across scene loads. A later copy destroys its own GameObject,
 * and the first one registers as Instance and is marked DontDestroyOnLoad.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {

    public static BackgroundManager Instance;
    public static bool InitComplete;

    private void Awake() {
        if (Instance != null && Instance != this) {
            Debug.LogWarning("<color=cyan>Instance already exists. Destroying duplicate.</color>");
            GameObject.Destroy(this.gameObject);
            return;
        }

        if (InitComplete) {
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this.gameObject);

        InitComplete = true;
    }
}
