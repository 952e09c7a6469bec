/*
 * Waits one second of unscaled time, then restores the normal time scale and reloads the preload
 * scene to restart the app flow.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CrashRecovery : MonoBehaviour {

  float _delayRestart;

  private void Start() {
    _delayRestart = 1f;
  }

  private void Update() {
    if (_delayRestart > 0f) {
      _delayRestart -= Time.unscaledDeltaTime;

      if (_delayRestart <= 0f) {
        Time.timeScale = 1f;
        SceneManager.LoadScene("PreloadScene");
      }
    }
  }
}
