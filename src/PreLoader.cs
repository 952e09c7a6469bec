/*
 * Waits a quarter second after Start and spawns the persistent prefab once. After that it checks
 * AssetManager.InitComplete every frame, and once it is set, loads all bad-word filter data and
 * switches to the Init scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreLoader : MonoBehaviour {
    public GameObject persistentPrefab;
    private float _prefabDelay;

    private void Start(){
        _prefabDelay = 0.25f;
    }

    private void Update(){
        if (_prefabDelay > 0f) {
            _prefabDelay -= Time.deltaTime;
            if (_prefabDelay <= 0f) {
                GameObject.Instantiate(persistentPrefab);
            }
        }
        else if (AssetManager.InitComplete) {
            Crosstales.BWF.BWFManager.Load(Crosstales.BWF.Model.ManagerMask.All);
            SceneManager.LoadScene("Init");
        }
    }
}
