/*
 * Loads the home scene, looked up in the scene-name table, as soon as this object wakes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitController : MonoBehaviour {

  private void Awake() {
    SceneManager.LoadScene(SceneController.SceneLookup[SceneName.Home]);
  }
}
