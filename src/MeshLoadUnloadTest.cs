/*
 * Measures managed memory around loading and releasing meshes. L loads every asset under the
 * resources path and gives each one to a fresh prefab instance. U clears those mesh references and
 * asks Unity to unload unused assets. Space logs the current managed heap size and G forces a
 * collection. The _loaded flag keeps loads and unloads strictly alternating, so repeated presses
 * of one key do nothing.
 */
using UnityEngine;
using UnityEngine.Profiling;

public class MeshLoadUnloadTest : MonoBehaviour
{
    [SerializeField]
    private GameObject _meshObjectPrefab;

    private bool _loaded;

    private MeshFilter[] _testObjects;

    private string _path = "Meshes/TatooineA";

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            LoadMeshes();
        }
        else if (Input.GetKeyDown(KeyCode.U))
        {
            UnloadMeshes();
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Debug.Log("Mono memory: " + Profiler.GetMonoUsedSizeLong());
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            System.GC.Collect();
        }
    }

    private void LoadMeshes()
    {
        if (_loaded)
        {
            return;
        }
        _loaded = true;

        Debug.Log("Mono memory before LOAD: " + Profiler.GetMonoUsedSizeLong());

        Object[] loadedAssets = Resources.LoadAll(_path);

        Debug.Log("Mono memory after LOAD: " + Profiler.GetMonoUsedSizeLong());

        _testObjects = new MeshFilter[loadedAssets.Length];
        for (int i = 0; i < loadedAssets.Length; i++)
        {
            // Assets that are not meshes give null, so that instance simply gets no mesh; the
            // prefab must carry a MeshFilter or the next lines fail.
            Mesh mesh = loadedAssets[i] as Mesh;
            GameObject obj = Instantiate(_meshObjectPrefab, Vector3.zero, Quaternion.identity);
            MeshFilter filter = obj.GetComponent<MeshFilter>();
            filter.sharedMesh = mesh;

            _testObjects[i] = filter;
        }

        Debug.Log("Mono memory after creating objects: " + Profiler.GetMonoUsedSizeLong());
    }

    private void UnloadMeshes()
    {
        if (!_loaded)
        {
            return;
        }
        _loaded = false;


        Debug.Log("Mono memory before UNLOAD: " + Profiler.GetMonoUsedSizeLong());

        foreach (var objt in _testObjects)
        {
            // Clearing sharedMesh drops these objects' references so UnloadUnusedAssets can free
            // the meshes; the instances themselves stay in the scene.
            objt.sharedMesh = null;
        }

        Resources.UnloadUnusedAssets();

        Debug.Log("Mono memory after UNLOAD: " + Profiler.GetMonoUsedSizeLong());
        
    }
}
