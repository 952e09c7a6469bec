/*
 * Boots the game and opens tool scenes to check two things: the camera-parameter cache in the
 * persistent data folder, and the mesh load, unload and cache scenes. Cached lists only the file
 * names in that folder, so each assertion also shows that a single file is kept at a time.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class ToolTests : PlayTest
{
    static string[] Cached => Directory.GetFiles(Application.persistentDataPath + "/CameraCalibarationParameters").Select(Path.GetFileName).ToArray();

    [Fact]
    public void TheDevicesCameraParametersAreCachedAtStartAndTheDropdownCachesTheOnePicked()
    {
        Boot();
        // A 16:9 screen of no known device takes the 16:9 file.
        Assert.Equal(new[] { "camera-params-1280x720.bytes" }, Cached);
        Open("CameraParameters");
        Click("CameraParametersDropdown");
        Click("Item 1: camera_para-Amazon_KFMEWI_thebes-0-864x480");
        Assert.Equal(new[] { "camera-params-864x480.bytes" }, Cached);
    }

    [Fact]
    public void TheMeshTestLoadsAndUnloadsTheMeshesAndTheCacheTestDestroysTheCache()
    {
        Boot();
        Open("MeshLoadUnloadTest");
        Press(KeyCode.L);
        MeshFilter[] copies = Object.FindObjectsOfType<MeshFilter>();
        // The names are sorted because FindObjectsOfType gives no fixed order.
        Assert.Equal(new[] { "TatooineA0", "TatooineA1", "TatooineA2" }, copies.Select(f => f.sharedMesh.name).OrderBy(n => n));
        Press(KeyCode.U);
        Assert.All(copies, f => Assert.Null(f.sharedMesh));

        SceneManager.LoadScene("TestMeshCache");
        // Two frames let the scene load before MeshCache is looked for. It must then be destroyed
        // within a second and a half.
        Player.Step(2);
        Assert.NotNull(GameObject.Find("MeshCache"));
        Player.Run(1.5f);
        Assert.Null(GameObject.Find("MeshCache"));
    }
}
