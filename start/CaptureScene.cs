// The board capture's objects: the rig that the builder's Capture mode and the capture test scene hold (the feed camera and
// video plane, the tracked board's corner markers, the frames and correctors, the renderer and the logo check); the builder's
// capture parts (the capture button, the shutter, the close button, the "fit the board" hint, the camera view and the
// board-unlock popup); and the two scenes that only open by name on the start's command line: "Calibration" (the chessboard
// camera calibration) and "CaptureTest" (the capture with its debug displays).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CallaZa;
using GameBuilder;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class CaptureScene
{
    public const string Calibration = "Calibration", Test = "CaptureTest";

    public static void Register()
    {
        Player.RegisterScene(Calibration, BuildCalibration);
        Player.RegisterScene(Test, BuildTest);
    }

    // The feed camera (also the AR camera) looks at the video plane, a 640×480 quad filling its view. The tracked board (15 by 19
    // units from its bottom-left corner) holds the markers at the grid's corners and at the corners of the band below it (the
    // colour registers, the blank patch, the logo). The frames, the feed and the board wait inactive until the capture starts.
    public static CaptureController Rig()
    {
        var root = new GameObject("CaptureRig", typeof(CaptureController), typeof(CaptureRenderer), typeof(LogoComparer), typeof(MarkerTracker));
        var camera = new GameObject("FeedCamera", typeof(Camera)).GetComponent<Camera>();
        camera.transform.SetParent(root.transform, false);
        (camera.orthographic, camera.orthographicSize, camera.aspect) = (true, 240f, 4f / 3f);
        var plane = new GameObject("VideoPlane", typeof(MeshFilter));
        plane.transform.SetParent(camera.transform, false);
        (plane.transform.localPosition, plane.transform.localScale) = (new Vector3(0f, 0f, 10f), new Vector3(640f, 480f, 1f));
        plane.GetComponent<MeshFilter>().mesh = new Mesh
        {
            vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) },
            uv = new[] { Vector2.zero, Vector2.right, Vector2.up, Vector2.one },
            triangles = new[] { 0, 2, 1, 2, 3, 1 },
        };
        GameObject feed = Child("VideoFeed", root.transform, false, typeof(VideoFeedController));

        var tracker = root.GetComponent<MarkerTracker>();
        (tracker.board, tracker.videoPlane, tracker.boardSize) = (Child("TrackedBoard", root.transform, false), plane.transform, new Vector2(15f, 19f));
        tracker.markerPositions = new[] { new Vector2(1f, 18f), new Vector2(14f, 18f), new Vector2(1f, 5f), new Vector2(14f, 5f),
            new Vector2(1f, 4f), new Vector2(14f, 4f), new Vector2(1f, 2f), new Vector2(14f, 2f) };
        tracker.markers = tracker.markerPositions.Select((p, i) => Child("Marker" + i, tracker.board.transform, true).transform).ToArray();

        // The frame's arrows (one a corner, TL, TR, BL, BR as CornerID) show toward the corners out of view.
        GameObject frame = Child("Frame", camera.transform, false, typeof(CornerLocator), typeof(Animator), typeof(FrameContainer), typeof(FramePositionAdjuster));
        Prefabs.Set(frame.GetComponent<CornerLocator>(), "_cornerTransforms", tracker.markers.Take(4).ToArray());
        Prefabs.Set(frame.GetComponent<FrameContainer>(), "_arrowContainers", Enum.GetNames(typeof(CornerID)).Select(c => Child("Arrow" + c, frame.transform, false).transform).ToArray());
        GameObject strip = Child("StripFrame", camera.transform, false, typeof(CornerLocator));
        Prefabs.Set(strip.GetComponent<CornerLocator>(), "_cornerTransforms", tracker.markers.Skip(4).ToArray());
        var grid = Child("GridCorrector", root.transform, true, typeof(PerspectivePlaneCorrector)).GetComponent<PerspectivePlaneCorrector>();
        grid.cornerLocator = frame.GetComponent<CornerLocator>();
        var band = Child("StripCorrector", root.transform, true, typeof(PerspectiveQuadStripCorrector)).GetComponent<PerspectiveQuadStripCorrector>();
        band.cornerLocator = strip.GetComponent<CornerLocator>();

        var renderer = root.GetComponent<CaptureRenderer>();
        Prefabs.Set(renderer, "_gridCorrector", grid);
        Prefabs.Set(renderer, "_stripCorrector", band);
        var logo = root.GetComponent<LogoComparer>();
        Prefabs.Set(logo, "_logoTexture", Resources.Load<Texture2D>("Capture/Logo"));
        Prefabs.Set(logo, "_logoWidth", 64);
        Prefabs.Set(logo, "_logoHeight", 32);
        logo.threshold = 0.8f;

        var capture = root.GetComponent<CaptureController>();
        foreach ((string field, object value) in new (string, object)[] { ("_videoFeed", feed.GetComponent<VideoFeedController>()), ("_videoMeshFilter", plane.GetComponent<MeshFilter>()),
            ("_feedCamera", camera), ("_arCamera", camera), ("_trackedBoard", tracker.board), ("_frameContainer", frame.GetComponent<FrameContainer>()),
            ("_stripCornerLocator", strip.GetComponent<CornerLocator>()), ("_gridCorrector", grid), ("_stripCorrector", band), ("_captureRenderer", renderer), ("_logoComparer", logo) })
            Prefabs.Set(capture, field, value);
        return capture;
    }

    // The builder's capture: its button (entering capture, then copying the colours) on the map, beside the play-test button that
    // it locks; while capturing, the map's tray and colours hide and the camera view, the close button and the hint show. The
    // board-unlock popup shows over the builder while content is locked.
    public static void Builder(Transform canvas, Map map, BuildManager manager, StateController state, UIButtonOutline playButton, GameLibrary library)
    {
        var capture = map.visualizer.captureMode = Scenes.UI("Capture", map.transform, typeof(Capture)).GetComponent<Capture>();
        (capture.manager, capture.playButton) = (manager, playButton);
        CaptureController rig = Rig();
        Prefabs.Set(capture, "_captureContainerObject", rig.gameObject);
        GameObject button = Prefabs.Box("CaptureButton", map.transform, -500f, -300f, 120f, 80f, typeof(Image), typeof(UIButtonOutline), typeof(UIMovable), typeof(CaptureButtonController));
        (button.GetComponent<UIMovable>().visiblePosition, button.GetComponent<UIMovable>().hiddenPosition) = (new Vector2(-500f, -300f), new Vector2(-500f, -1300f));
        Prefabs.Label("Label", button.transform, "Capture");
        capture.captureButtonController = button.GetComponent<CaptureButtonController>();
        capture.captureButtonController.uiButtonOutline = button.GetComponent<UIButtonOutline>();
        capture.uiButtonCloseCapture = Prefabs.Button<UIButton>("CloseCaptureButton", map.transform);
        capture.uiButtonCloseCapture.interactable = false;
        var hint = Prefabs.Label("FitBoardText", map.transform, "Fit the board in the window");
        hint.color = new Color(1f, 1f, 1f, 0f);
        Prefabs.Set(capture, "_fitBoardInWindowText", hint.gameObject.AddComponent<CaptureUIText>());
        GameObject view = Scenes.UI("CameraView", map.transform, typeof(RawImage), typeof(WebCamDisplay));
        Prefabs.Set(view.GetComponent<WebCamDisplay>(), "_videoFeedController", rig.GetComponentInChildren<VideoFeedController>(true));
        capture.objectsToShow = new List<GameObject> { view, capture.uiButtonCloseCapture.gameObject, hint.gameObject };
        capture.objectsToShow.ForEach(o => o.transform.localScale = Vector3.zero);
        capture.objectsToHide = new List<GameObject> { map.visualizer.gameObject, map.visualizer.colorSelectController.gameObject };
        capture.headerCanvasGroup = Scenes.UI("Header", map.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        // The shutter's two doors: open above and below the screen, closed meeting in the middle.
        var shutter = capture.shutter = Scenes.UI("Shutter", canvas, typeof(Shutter)).GetComponent<Shutter>();
        shutter.rects = new[] { "TopDoor", "BottomDoor" }.Select(n => (RectTransform)Scenes.Image(n, shutter.transform, 1f).transform).ToArray();
        (shutter.startPositions, shutter.endPositions) = (new[] { new Vector2(0f, 1500f), new Vector2(0f, -1500f) }, new[] { new Vector2(0f, 360f), new Vector2(0f, -360f) });

        GameObject root = Scenes.UI("BoardUnlockPopup", canvas, typeof(UIPopupBoardUnlock));
        var popup = capture.uiBoardUnlock = root.GetComponent<UIPopupBoardUnlock>();
        (popup.menuPanels, popup.manager, popup.controller, popup.gameLibrary, popup.mapMode) = (new List<UIMenuPanel>(), manager, state, library, map);
        popup.isAlwaysInScene = true;
        popup.captureButton = button.GetComponent<UIButtonOutline>();
        GameObject ask = Prefabs.Panel("UnlockBoardPanel", root.transform, popup, false);
        popup.unlockBoardPanel = ask.GetComponent<UIMenuPanel>();
        popup.panelHeader = Prefabs.Label("UnlockTitle", ask.transform, "Unlock everything with your board?").gameObject;
        popup.yesIHaveABoardSection = Scenes.UI("YesSection", ask.transform);
        popup.noIDontHaveABoardSection = Scenes.UI("NoSection", ask.transform);
        popup.yesButton = Prefabs.Button<UIButton>("YesButton", popup.yesIHaveABoardSection.transform);
        popup.noButton = Prefabs.Button<UIButton>("NoButton", popup.yesIHaveABoardSection.transform);
        popup.okDismissButton = Prefabs.Button<UIButton>("OkButton", popup.noIDontHaveABoardSection.transform);
        GameObject success = Prefabs.Panel("SuccessPanel", root.transform, popup, true);
        popup.successPanel = success.GetComponent<UIMenuPanel>();
        popup.successLabel = Prefabs.Label("SuccessLabel", success.transform, "Everything unlocked!").gameObject;
        popup.heroThumb = Scenes.UI("SuccessHero", success.transform, typeof(Image), typeof(HeroThumbnail)).GetComponent<HeroThumbnail>();
        popup.planetThumb = Scenes.Image("SuccessPlanet", success.transform, 1f).GetComponent<Image>();
        popup.successAudio = success.AddComponent<AudioSource>();
        popup.dismissButton = Prefabs.Button<UIButton>("CompleteButton", success.transform);
    }

    // The chessboard calibration on the camera's feed: take a sample, calibrate, clear the samples; the flash, the sample count,
    // the raw feed and the calibration's gray, binary and corners images.
    static void BuildCalibration()
    {
        GameObject canvas = Scenes.UI("Canvas", null, typeof(Canvas));
        GameObject controller = Child("CalibrationController", null, true, typeof(VideoFeedController), typeof(CalibrationTest));
        var calibration = controller.GetComponent<CalibrationTest>();
        foreach (string name in new[] { "TakeSample", "Calibrate", "ClearCache" })
            Prefabs.Set(calibration, "_" + char.ToLower(name[0]) + name.Substring(1) + "Button", Scenes.Image(name + "Button", canvas.transform, 1f).AddComponent<Button>());
        Prefabs.Set(calibration, "_flashOverlay", Scenes.Image("Flash", canvas.transform, 0f).GetComponent<Image>());
        Prefabs.Set(calibration, "_sampleCountText", Scenes.UI("SampleCount", canvas.transform, typeof(Text)).GetComponent<Text>());
        Prefabs.Set(calibration, "_drawCorners", true);
        Prefabs.Set(Scenes.UI("Feed", canvas.transform, typeof(RawImage), typeof(WebCamDisplay)).GetComponent<WebCamDisplay>(), "_videoFeedController", controller.GetComponent<VideoFeedController>());
        foreach (CalibrationTest.MatType type in Enum.GetValues(typeof(CalibrationTest.MatType)))
        {
            var display = Scenes.UI(type + "Display", canvas.transform, typeof(RawImage), typeof(DebugMatDisplay)).GetComponent<DebugMatDisplay>();
            Prefabs.Set(display, "type", type);
            Prefabs.Set(display, "_calibrationController", calibration);
            Prefabs.Set(display, "_videoFeedController", controller.GetComponent<VideoFeedController>());
        }
        new GameObject("EventSystem", typeof(EventSystem));
    }

    // The capture started at once, with its debug displays: the classifier's 13×13 grid, the reference and current logo, the
    // verified-frame count (a tap resets it) and the renderer's texture.
    static void BuildTest()
    {
        CaptureController rig = Rig();
        GameObject canvas = Scenes.UI("Canvas", null, typeof(Canvas));
        Prefabs.Set(rig.gameObject.AddComponent<CaptureTestSceneController>(), "_captureController", rig);
        var classifier = Scenes.UI("ClassifierDisplay", canvas.transform, typeof(RawImage), typeof(ClassifierDebugDisplay)).GetComponent<ClassifierDebugDisplay>();
        Prefabs.Set(classifier, "_captureController", rig);
        Prefabs.Set(classifier, "_dispay", classifier.GetComponent<RawImage>());
        var logo = Scenes.UI("LogoDisplay", canvas.transform, typeof(LogoComparerDebugDisplay)).GetComponent<LogoComparerDebugDisplay>();
        Prefabs.Set(logo, "_logoDisplay", Scenes.UI("ReferenceLogo", logo.transform, typeof(RawImage)).GetComponent<RawImage>());
        Prefabs.Set(logo, "_currentLogoDisplay", Scenes.UI("CurrentLogo", logo.transform, typeof(RawImage)).GetComponent<RawImage>());
        Prefabs.Set(logo, "_comparer", rig.GetComponent<LogoComparer>());
        var count = Scenes.UI("VerifiedFrameCount", canvas.transform, typeof(Image), typeof(VerifiedFrameCountDebugDisplay)).GetComponent<VerifiedFrameCountDebugDisplay>();
        Prefabs.Set(count, "captureController", rig);
        Prefabs.Set(count, "_displayText", Scenes.UI("Count", count.transform, typeof(Text)).GetComponent<Text>());
        Prefabs.Set(Scenes.UI("RendererDisplay", canvas.transform, typeof(RawImage), typeof(CaptureRendererDebugDisplay)).GetComponent<CaptureRendererDebugDisplay>(), "_captureRenderer", rig.GetComponent<CaptureRenderer>());
        new GameObject("EventSystem", typeof(EventSystem));
    }

    static GameObject Child(string name, Transform parent, bool active, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }
}

// Stand-in for the AR toolkit's marker tracker (outside code that no registry serves): it sees the board where the corners file
// beside the camera's image (IMAGE.txt: the image's width and height, then the board's TL, TR, BL and BR corners in its pixels)
// puts it, keeps the tracked board active while it does, and places the board's markers on the video plane where the image
// shows them. An image without such a file shows no board.
public class MarkerTracker : MonoBehaviour
{
    public GameObject board;
    public Transform videoPlane;
    public Vector2 boardSize;
    public Transform[] markers;
    public Vector2[] markerPositions;

    string path;
    Vector2 imageSize;
    Vector2[] corners;

    void Update()
    {
        if (path != WebCamTexture.imagePath)
        {
            path = WebCamTexture.imagePath;
            string file = string.IsNullOrEmpty(path) ? null : Path.ChangeExtension(path, ".txt");
            corners = null;
            if (file != null && File.Exists(file))
            {
                float[] n = File.ReadAllText(file).Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                imageSize = new Vector2(n[0], n[1]);
                corners = Enumerable.Range(0, 4).Select(i => new Vector2(n[2 + 2 * i], n[3 + 2 * i])).ToArray();
            }
        }
        board.SetActive(corners != null);
        if (corners == null) return;
        for (int i = 0; i < markers.Length; i++)
        {
            Vector2 pixel = Project(markerPositions[i].x / boardSize.x, 1f - markerPositions[i].y / boardSize.y);
            markers[i].position = videoPlane.TransformPoint(new Vector3(pixel.x / imageSize.x - 0.5f, 0.5f - pixel.y / imageSize.y, 0f));
        }
    }

    // The projective map of the unit square (s to the right, t down) onto the quad of the board's corners.
    Vector2 Project(float s, float t)
    {
        Vector2 p0 = corners[0], p1 = corners[1], p2 = corners[3], p3 = corners[2];
        Vector2 d1 = p1 - p2, d2 = p3 - p2, d3 = p0 - p1 + p2 - p3;
        float den = d1.x * d2.y - d2.x * d1.y;
        float g = (d3.x * d2.y - d2.x * d3.y) / den, h = (d1.x * d3.y - d3.x * d1.y) / den;
        Vector2 a = p1 - p0 + g * p1, b = p3 - p0 + h * p3;
        return (a * s + b * t + p0) / (g * s + h * t + 1f);
    }
}
