// The debug and test scenes that nothing in the game reaches, opened by name on the start's command line: "CameraParameters"
// (the dropdown of camera parameter files; the one picked is cached), "MeshLoadUnloadTest" (L loads the Tatooine meshes onto
// copies of a mesh object, U unloads them, Space logs the memory) and "TestMeshCache" (the mesh cache destroyed after ten
// frames and a second).
using ObberioVoxels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class ToolScenes
{
    const string MeshObjectPath = "Tools/MeshObject";

    public static void Register()
    {
        Player.RegisterPrefab(MeshObjectPath, () => new GameObject("MeshObject", typeof(MeshFilter), typeof(MeshRenderer)));
        Player.RegisterScene("CameraParameters", () =>
        {
            GameObject canvas = Scenes.UI("Canvas", null, typeof(Canvas));
            Scenes.UI("CameraParametersDropdown", canvas.transform, typeof(Image), typeof(Dropdown), typeof(CameraParametersDebugSelector));
            new GameObject("EventSystem", typeof(EventSystem));
        });
        Player.RegisterScene("MeshLoadUnloadTest", () =>
            Prefabs.Set(new GameObject("MeshLoadUnloadTest").AddComponent<MeshLoadUnloadTest>(), "_meshObjectPrefab", Player.Prefab(MeshObjectPath)));
        Player.RegisterScene("TestMeshCache", () =>
            new GameObject("TestMeshCache").AddComponent<TestMeshCache>().cacheController = new GameObject("MeshCache", typeof(MeshCache)));
    }
}
