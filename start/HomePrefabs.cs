// The home level's overlay prefabs that HomeMiniController spawns: the nav button and the home menu.
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Prefabs
{
    static void RegisterHome()
    {
        // These builders are registered under the names HomeMiniController spawns. The zone is
        // registered as "HomeMenuCollider", not under the name of its builder.
        Player.RegisterPrefab("NavButton", NavButton);
        Player.RegisterPrefab("HomeMenu", HomeMenu);
        Player.RegisterPrefab("HomeMenuCollider", HomeMenuZone);
        Player.RegisterPrefab("Intro", Intro);
    }

    // The zone right of the hero's start in the home level where the menu shows.
    static GameObject HomeMenuZone()
    {
        var zone = new GameObject("HomeMenuCollider", typeof(HomeMenuCollider));
        // The zone has no parent, so these are world coordinates. A 10×6 box at (60, 31) covers x
        // 55–65 and y 28–34.
        zone.transform.position = new Vector3(60f, 31f, 0f);
        zone.GetComponent<BoxCollider2D>().isTrigger = true;
        zone.GetComponent<BoxCollider2D>().size = new Vector2(10f, 6f);
        return zone;
    }

    // The intro plays in unscaled time (the game's time is stopped meanwhile) and ends with its EndIntro event.
    static GameObject Intro()
    {
        var intro = new GameObject("Intro", typeof(Animator), typeof(IntroAnimationController));
        var animator = intro.GetComponent<Animator>();
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Intro");
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        // The controller gets the Animator on its own object directly, not by looking it up.
        intro.GetComponent<IntroAnimationController>().animator = animator;
        return intro;
    }

    static GameObject NavButton()
    {
        GameObject button = Scenes.Image("NavButton", null, 1f);
        // The circle's outline is not stored anywhere; only the hamburger's outline is kept, on
        // NavButton.hamburger.
        Scenes.Image("Circle", button.transform, 1f).AddComponent<UIButtonOutline>();
        button.AddComponent<NavButton>().hamburger = Scenes.Image("Hamburger", button.transform, 1f).AddComponent<UIButtonOutline>();
        return button;
    }

    static GameObject HomeMenu()
    {
        GameObject menu = Scenes.UI("HomeMenu", null, typeof(CanvasGroup), typeof(Animator), typeof(UIHomeMenu), typeof(HomeMenuFade));
        // The menu starts ignoring touches. HomeMenuFade turns raycast blocking on once an
        // animation event gives it a positive alpha.
        menu.GetComponent<CanvasGroup>().blocksRaycasts = false;
        menu.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("HomeMenu");
        var home = menu.GetComponent<UIHomeMenu>();
        // Each button's object name and label text are the same string, such as "Story".
        home.uiButtonStory = MenuButton("Story", menu.transform);
        home.uiButtonGameBuilder = MenuButton("Builder", menu.transform);
        home.uiButtonArcade = MenuButton("Arcade", menu.transform);
        return menu;
    }

    static UIButton MenuButton(string label, Transform parent)
    {
        GameObject button = Scenes.Image(label, parent, 1f);
        // The label is a child of the button image, so it moves and scales with the button.
        Scenes.UI("Label", button.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = label;
        return button.AddComponent<UIButton>();
    }
}
