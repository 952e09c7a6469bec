// The scene table: each scene as the objects and components that its scripts need, with the references (serialized fields)
// that they read, registered in build order (PreloadScene first). Safe to call again after Player.Reset.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class Scenes
{
    public const string First = "PreloadScene";

    public static void RegisterAll()
    {
        Prefabs.RegisterAll();
        Player.RegisterScene("PreloadScene", () => new GameObject("PreLoader").AddComponent<PreLoader>().persistentPrefab = Player.Prefab(Prefabs.Persistent));
        Player.RegisterScene("Init", () => new GameObject("InitController", typeof(InitController), typeof(AndroidInit)));
        Player.RegisterScene("Home", Splash);
        Player.RegisterScene("HomeMiniGame", HomeMiniGame);
        Player.RegisterScene("Gameplay", Gameplay);
        Player.RegisterScene(BuilderScene.Name, BuilderScene.Build);
        Player.RegisterScene(StarCadeScene.Name, StarCadeScene.Build);
        Player.RegisterScene(StoryScene.Name, StoryScene.Build);
        Player.RegisterScene("CrashRecovery", () => new GameObject("CrashRecovery", typeof(CrashRecovery)));
        CaptureScene.Register();
        ToolScenes.Register();
        DashboardScenes.Register();
        ArcadePrototypeScenes.Register();
    }

    // The logos start transparent; a tap on the full-screen bg skips them.
    static void Splash()
    {
        GameObject canvas = UI("Splash", null, typeof(Canvas), typeof(SplashScreenManager));
        var splash = canvas.GetComponent<SplashScreenManager>();
        splash.bg = Image("bg", canvas.transform, 1f).AddComponent<UIButton>();
        Image[] logos = Enumerable.Range(1, 5).Select(i => Image("Logo" + i, canvas.transform, 0f).GetComponent<Image>()).ToArray();
        (splash.starWarsLogo, splash.obberioLogo, splash.ppLogo, splash.cyteraLogo, splash.calvirelLogo) = (logos[0], logos[1], logos[2], logos[3], logos[4]);
        splash.disclaimerCover = Image("DisclaimerCover", canvas.transform, 1f).GetComponent<Image>();
        new GameObject("EventSystem", typeof(EventSystem));
    }

    // The playable home level: HomeMiniController with its UI camera and the prefabs it spawns (the nav button, the home
    // menu, the menu zone right of the hero's start, the intro); the version notice.
    static void HomeMiniGame()
    {
        var home = new GameObject("HomeMiniController").AddComponent<HomeMiniController>();
        home.uiCamera = new GameObject("UICamera", typeof(Camera)).GetComponent<Camera>();
        home.gameBackgroundMaterial = new Material(Shader.Find("GameBackground"));
        home.navButtonPrefab = Player.Prefab("NavButton");
        home.menuPrefab = Player.Prefab("HomeMenu");
        home.homeMenuCollider = Player.Prefab("HomeMenuCollider");
        home.introAnimationPrefab = Player.Prefab("Intro");
        (home.zoomedOut, home.zoomSpeed) = (new Vector3(58f, 34f, -20f), 1f);
        Prefabs.VersionNotice();
        new GameObject("EventSystem", typeof(EventSystem));
    }

    // A level of a game that PersistController hands over (story mission, arcade or play-test).
    static void Gameplay()
    {
        new GameObject("GameSceneController").AddComponent<GameSceneController>().uiCamera = new GameObject("UICamera", typeof(Camera)).GetComponent<Camera>();
        new GameObject("EventSystem", typeof(EventSystem));
    }

    // An orthographic UI camera and a canvas drawn for it (screen space, camera).
    public static GameObject CameraCanvas(out Camera uiCamera)
    {
        uiCamera = new GameObject("UICamera", typeof(Camera)).GetComponent<Camera>();
        uiCamera.orthographic = true;
        GameObject canvas = UI("Canvas", null, typeof(Canvas));
        canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        canvas.GetComponent<Canvas>().worldCamera = uiCamera;
        return canvas;
    }

    // A UI object stretched over its parent.
    public static GameObject UI(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
        var rt = (RectTransform)go.transform;
        rt.SetParent(parent, false);
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = Vector2.zero;
        return go;
    }

    public static GameObject Image(string name, Transform parent, float alpha)
    {
        GameObject go = UI(name, parent, typeof(Image));
        go.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
        return go;
    }
}
