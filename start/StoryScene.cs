// The "Story" scene: the planet carousel (one planet a story locale, in the order the missions unlock them), the titles, the
// light and dark side mission panels with their play buttons and completion, and the locked planet's panel; its UI camera,
// canvas and event system, and a way back home. Only what the scripts read is built.
using GarvaRio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class StoryScene
{
    public const string Name = "Story";
    // Canvas units between planets: 5 world units under the UI camera (an orthographic size of 5 over 720 units).
    public const float Spacing = 360f;

    public static void Build()
    {
        GameObject canvas = Scenes.CameraCanvas(out Camera uiCamera);

        GameObject carousel = Prefabs.Box("Carousel", canvas.transform, 0f, 60f, 1280f, 400f, typeof(CarouselScroller), typeof(PlanetScrollController));
        var scroller = carousel.GetComponent<CarouselScroller>();
        scroller.centerToCompare = (RectTransform)Prefabs.Box("Center", carousel.transform, 0f, 0f, 10f, 10f).transform;
        scroller.scrollPanel = (RectTransform)Prefabs.Box("ScrollPanel", carousel.transform, 0f, 0f, 0f, 400f).transform;
        scroller.bttn = new System.Collections.Generic.List<CarouselScrollItem>
        {
            Planet(scroller, "MosEisley", "Tatooine", "Mos Eisley", "Han Solo", "Greedo", p => p.isMosEisley = true),
            Planet(scroller, "DetentionBlock", "Death Star", "Detention Block", "Princess Leia", "The Emperor", p => p.isDeathStarHangar = true),
            Planet(scroller, "EchoBase", "Hoth", "Echo Base", "Luke Skywalker", "Darth Vader", p => p.isEchoBase = true),
            Planet(scroller, "JabbasPalace", "Tatooine", "Jabba's Palace", "Princess Leia", "Boba Fett", p => p.isJabbasPalace = true),
            Planet(scroller, "TreetopVillage", "Endor", "Treetop Village", "Chewbacca", "Darth Vader", p => p.isBrightTreeVillage = true),
        };

        var planets = carousel.GetComponent<PlanetScrollController>();
        planets.planetTitle = Prefabs.Label("PlanetTitle", Prefabs.Box("Titles", canvas.transform, 0f, 310f, 800f, 100f).transform, "");
        planets.levelTitle = Prefabs.Label("LevelTitle", planets.planetTitle.transform.parent, "");
        MissionInfoGroup light = Side(canvas.transform, "Light", -420f), dark = Side(canvas.transform, "Dark", 420f);
        planets.playLightSideButton = light.PlayButton.GetComponent<UIButton>();
        planets.playDarkSideButton = dark.PlayButton.GetComponent<UIButton>();
        (planets.lSCompletionText, planets.dSCompletionText) = (light.PercentCompleteText, dark.PercentCompleteText);
        (planets.lSHeroText, planets.dSHeroText) = (light.HeroNameTextEnabled, dark.HeroNameTextEnabled);
        (planets.lSHeroTextAlt, planets.dSHeroTextAlt) = (light.HeroNameTextDisabled, dark.HeroNameTextDisabled);
        planets.lightSideHeroThumb = light.GetComponentInChildren<HeroThumbnail>();
        planets.darkSideHeroThumb = dark.GetComponentInChildren<HeroThumbnail>();

        // Locked: unlock with a board (the unlock button opens the builder, where the board-unlock popup shows) or build a game.
        GameObject info = Prefabs.Box("PlanetInfo", canvas.transform, 0f, -250f, 400f, 200f, typeof(Image), typeof(PlanetInfo));
        var planetInfo = info.GetComponent<PlanetInfo>();
        var locked = info.GetComponent<Sound>();
        locked.clip = Prefabs.Clip("PlanetLocked", 1);
        locked.mixChannel = Prefabs.MixChannels[1];
        Prefabs.Label("LockedText", info.transform, "Locked");
        planetInfo.uiButtonUnlock = Prefabs.Button<UIButton>("UnlockButton", info.transform);
        Prefabs.Button<UIButton>("GoToBuilderButton", info.transform).gameObject.AddComponent<GoToSceneAction>().destination = SceneName.GameBuilder;
        Prefabs.Button<UIButton>("HomeButton", canvas.transform).gameObject.AddComponent<GoToSceneAction>().destination = SceneName.Home;

        var story = new GameObject("StoryMode", typeof(StoryModeController)).GetComponent<StoryModeController>();
        story.uiCamera = uiCamera;
        story.planetScroller = planets;
        (story.lightSideInfoGroup, story.darkSideInfoGroup) = (light, dark);
        story.unlockPlanetInfo = planetInfo;
        new GameObject("EventSystem", typeof(EventSystem));
    }

    // A carousel item, placed after the ones before it; its flag sets its locale and heroes.
    static CarouselScrollItem Planet(CarouselScroller scroller, string name, string planetName, string levelName, string lightHero, string darkHero, System.Action<PlanetScrollItem> flag)
    {
        GameObject go = Prefabs.Box(name, scroller.scrollPanel, scroller.scrollPanel.childCount * Spacing, 0f, 300f, 300f, typeof(Image), typeof(UIButton), typeof(PlanetScrollItem));
        go.GetComponent<Image>().sprite = Prefabs.Art(name);
        var item = go.GetComponent<PlanetScrollItem>();
        (item.planetName, item.levelName, item.lSHeroName, item.dSHeroName) = (planetName, levelName, lightHero, darkHero);
        flag(item);
        return item;
    }

    // A side's mission panel: glow, play button (its glow and animator), completion, hero name (and its greyed twin) and hero.
    static MissionInfoGroup Side(Transform canvas, string side, float x)
    {
        GameObject go = Prefabs.Box(side + "Side", canvas, x, -250f, 400f, 220f, typeof(MissionInfoGroup));
        var group = go.GetComponent<MissionInfoGroup>();
        group.Glow = Scenes.Image(side + "Glow", go.transform, 1f).GetComponent<Image>();
        group.PlayButton = Prefabs.Button<UIButton>(side + "PlayButton", go.transform).gameObject;
        group.ButtonGlow = Scenes.Image(side + "ButtonGlow", group.PlayButton.transform, 1f).GetComponent<Image>();
        group.ButtonAnimator = group.PlayButton.AddComponent<Animator>();
        group.PercentCompleteText = Prefabs.Label(side + "Complete", go.transform, "");
        group.HeroNameTextEnabled = Prefabs.Label(side + "HeroName", go.transform, "");
        group.HeroNameTextDisabled = Prefabs.Label(side + "HeroNameOff", go.transform, "");
        Scenes.UI(side + "Hero", go.transform, typeof(Image), typeof(HeroThumbnail));
        return group;
    }
}
