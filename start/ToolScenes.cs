// The debug and test scenes that nothing in the game reaches, opened by name on the start's command line: "CameraParameters"
// (the dropdown of camera parameter files; the one picked is cached), "MeshLoadUnloadTest" (L loads the Tatooine meshes onto
// copies of a mesh object, U unloads them, Space logs the memory), "TestMeshCache" (the mesh cache destroyed after ten
// frames and a second), "TestFitText" (a text sized to what is typed into a field) and "SVMTraining" (the SVM's buttons, wired as the inspector wires them: load the model, upload a
// training sample and an image to the bucket, list the bucket with its data and images).
using ObberioVoxels;
using SVMCapture;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class ToolScenes
{
    const string MeshObjectPath = "Tools/MeshObject";
    // The sample that the save-data button uploads: a white block's Lab, labelled White, as libsvm's training files hold it.
    public const string TrainingSample = "7 1:255 2:128 3:128\n";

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
        Player.RegisterScene("SVMTraining", () =>
        {
            GameObject canvas = Scenes.UI("Canvas", null, typeof(Canvas));
            var svm = new GameObject("SVM", typeof(SVMServerController), typeof(SVMController), typeof(SVMBucketAccessor), typeof(LoadWireframes));
            var wireframes = svm.GetComponent<LoadWireframes>();
            (wireframes.accessor, wireframes.container, wireframes.wireframePrefab) = (svm.GetComponent<SVMBucketAccessor>(), Scenes.UI("List", canvas.transform).transform, Player.Prefab(Prefabs.WireframePath));
            Button Button(string name) => Scenes.Image(name, canvas.transform, 1f).AddComponent<Button>();
            Button("LoadModelButton").onClick.AddListener(svm.GetComponent<SVMController>().Init);
            Button("SaveDataButton").onClick.AddListener(() => svm.GetComponent<SVMController>().SaveData(TrainingSample));
            Button("SaveImageButton").onClick.AddListener(() => svm.GetComponent<SVMServerController>().SaveImageFileToServer(Resources.Load<Texture2D>("Capture/Logo")));
            Button("ListButton").onClick.AddListener(wireframes.Load);
            new GameObject("EventSystem", typeof(EventSystem));
        });
        Player.RegisterScene("TestFitText", () =>
        {
            GameObject canvas = Scenes.UI("Canvas", null, typeof(Canvas));
            var input = Scenes.UI("FitTextInput", canvas.transform, typeof(TMP_InputField)).GetComponent<TMP_InputField>();
            var bind = Scenes.UI("BoundText", canvas.transform, typeof(TextMeshProUGUI), typeof(TextBindToInput)).GetComponent<TextBindToInput>();
            bind.inputToBindTo = input;
            Scenes.UI("FitText", canvas.transform, typeof(TextMeshProUGUI), typeof(TestFitText)).GetComponent<TestFitText>().bind = bind;
            new GameObject("EventSystem", typeof(EventSystem));
        });
        Player.RegisterScene("TestMeshCache", () =>
            new GameObject("TestMeshCache").AddComponent<TestMeshCache>().cacheController = new GameObject("MeshCache", typeof(MeshCache)));
    }
}
