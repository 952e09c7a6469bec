// The "GameBuilder" scene: the builder's screens (home, the "my games" library, new game's planet, hero and title, the map)
// under BuildStateController, with BuildManager and the map's visualizer; and the prefabs they make (library rows, map tiles,
// the room overlays' cells, the overlay's keyboard). Only what the scripts read is built.
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using GameBuilder;
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class BuilderScene
{
    /// <summary>
    /// Each path is the key given to Player.RegisterPrefab and later to Player.Prefab, so a path
    /// has to match on both sides; Name holds the scene's name string.
    /// </summary>
    public const string Name = "GameBuilder", KeyboardPath = "UI/Keyboard", RowPath = "Builder/LibraryRow", MapTilePath = "Builder/MapTile",
        DimPath = "Builder/DimmingTile", EnemyPath = "Builder/EnemyTile", StoryPath = "Builder/StoryTile", GameMenuPath = "Builder/GameMenu",
        OptionPath = "Builder/DecoOption", BackgroundOptionPath = "Builder/BackgroundOption";
    /// <summary>
    /// Twenty-six one-letter strings in QWERTY reading order; Keyboard places keys ten to a row by
    /// index, so this order fixes where each letter lands.
    /// </summary>
    static readonly string[] Keys = "QWERTYUIOPASDFGHJKLZXCVBNM".Select(c => c.ToString()).ToArray();

    /// <summary>
    /// Hands each path a factory. Build, Row and the two option pools look up these paths through
    /// Player.Prefab, so calling this before Build is what lets those lookups find them.
    /// </summary>
    public static void RegisterPrefabs()
    {
        // Keyboard, Row and GameMenu are passed as method groups, so they act as factories and do
        // not run here.
        Player.RegisterPrefab(KeyboardPath, Keyboard);
        Player.RegisterPrefab(RowPath, Row);
        Player.RegisterPrefab(GameMenuPath, GameMenu);
        Player.RegisterPrefab(MapTilePath, () =>
        {
            // The tile is built without a parent, and its MapTile gets a child image named Detail
            // as its uiDetailedImage.
            GameObject tile = Scenes.UI("MapTile", null, typeof(MapTile));
            tile.GetComponent<MapTile>().uiDetailedImage = Scenes.Image("Detail", tile.transform, 1f).GetComponent<Image>();
            return tile;
        });
        // The dimming, enemy and story tiles become the tilePrefab of the room input receiver, the
        // enemy container and the story container in MapScreen.
        Player.RegisterPrefab(DimPath, () => Scenes.UI("DimmingTile", null, typeof(DimmingTile)));
        Player.RegisterPrefab(EnemyPath, () => Scenes.UI("EnemyTile", null, typeof(Image), typeof(UIEnemyTile)));
        Player.RegisterPrefab(StoryPath, () => Scenes.UI("StoryTile", null, typeof(Image), typeof(UIStoryTile)));
        // The room editor's pooled options: a board picture (and a title) for decorations, a room background (or "none").
        Player.RegisterPrefab(OptionPath, () =>
        {
            // A decoration option stacks four components on one object; the only wired child is
            // the empty title label, whose rect UIDecoOption keeps.
            GameObject option = Scenes.UI("DecoOption", null, typeof(RawImage), typeof(UIBoard), typeof(BuilderOption), typeof(UIDecoOption));
            option.GetComponent<UIDecoOption>().titleRect = (RectTransform)Prefabs.Label("OptionTitle", option.transform, "").transform;
            return option;
        });
        Player.RegisterPrefab(BackgroundOptionPath, () =>
        {
            // A background option has two wired children: a RawImage renderer for UIBackground, as
            // Row builds for a library cell, and a "None" label for UIBackgroundOption.
            GameObject option = Scenes.UI("BackgroundOption", null, typeof(RawImage), typeof(UIBoard), typeof(UIBackground), typeof(BuilderBackground), typeof(UIBackgroundOption));
            option.GetComponent<UIBackground>().rendererRect = (RectTransform)Scenes.UI("Renderer", option.transform, typeof(RawImage)).transform;
            option.GetComponent<UIBackgroundOption>().emptyTextRect = (RectTransform)Prefabs.Label("NoneText", option.transform, "None").transform;
            return option;
        });
    }

    public static void Build()
    {
        // CameraCanvas returns the UI camera through out; the scene controller, the play-test
        // screen, hero placement and room input all share this one camera.
        GameObject canvas = Scenes.CameraCanvas(out Camera uiCamera);
        // The state controller, build manager and scene controller share one root object, so all
        // three are read from it with GetComponent.
        var root = new GameObject("GameBuilder", typeof(BuildStateController), typeof(BuildManager), typeof(GameBuilderSceneController));
        var state = root.GetComponent<BuildStateController>();
        var manager = root.GetComponent<BuildManager>();
        var scene = root.GetComponent<GameBuilderSceneController>();
        scene.uiCamera = uiCamera;
        // The manager's interaction sound is a Sound component added to that same root.
        manager.interactionSound = root.AddComponent<Sound>();

        // Home: my games, or leave (home again).
        Settings home = Screen<Settings>("Home", canvas.transform, state);
        // Screen leaves every screen at zero scale; home is set back to full size here, as splash
        // is below, while the other five stay at zero.
        home.transform.localScale = Vector3.one;
        // All seven screens exist before any buttons are wired, so each Switch below can point at
        // any screen whatever the order of creation.
        Map map = Screen<Map>("Map", canvas.transform, state);
        GameBuilder.Theme theme = Screen<GameBuilder.Theme>("Theme", canvas.transform, state);
        CharacterSelect heroes = Screen<CharacterSelect>("CharacterSelect", canvas.transform, state);
        Title title = Screen<Title>("Title", canvas.transform, state);
        Splash splash = Screen<Splash>("Splash", canvas.transform, state);
        splash.transform.localScale = Vector3.one; // it shows and hides by its active state
        // Play-test: the game from the hero's start over the builder; the pause menu's quit comes back to the map.
        Test test = Screen<Test>("Test", canvas.transform, state);
        (test.manager, test.mapMode, test.uiCamera, test.cameras, test.canvases) = (manager, map, uiCamera, new Camera[0], new Canvas[0]);
        // The play-test button is an outline button at (500, 300) on the map; CaptureScene.Builder
        // later receives its UIButtonOutline.
        ModeSwitchAction play = Switch<UIButtonOutline>("TestButton", map.transform, state, test, 500f, 300f);
        // The top-level controller's mode list holds all seven screens, in this order.
        state.modes = new Mode[] { home, splash, theme, heroes, title, map, test };
        (state.mapMode, scene.mapMode) = (map, map);
        // My Games, at the default spot (0, -300), switches to splash; Exit, at (-300, -300),
        // switches to home, the screen it sits on.
        Switch("MyGamesButton", home.transform, state, splash);
        Switch("ExitButton", home.transform, state, home, -300f);

        // The library: rows of three games, newest first; a pick opens the map.
        (splash.manager, splash.myGamesAuto) = (manager, Typed("MyGamesTitle", splash.transform, "My Games"));
        // Create sits at (0, 300) on the library screen and opens theme, the first step of a new
        // game; splash keeps its switch action.
        splash.uiButtonCreate = Switch("CreateButton", splash.transform, state, theme, 0f, 300f);
        GameObject library = Scenes.UI("Library", splash.transform, typeof(ScrollRect), typeof(EnhancedScroller), typeof(GameLibrary));
        // The scroll rect's content is an empty child rect of the library object itself.
        library.GetComponent<ScrollRect>().content = (RectTransform)Scenes.UI("Content", library.transform).transform;
        // One GameLibrary component is shared: the state controller and splash both hold it.
        state.myGamesLibrary = splash.gameLibrary = library.GetComponent<GameLibrary>();
        splash.gameLibrary.scroller = library.GetComponent<EnhancedScroller>();
        // The scroller's cell view comes from the RowPath factory, so every library row is what
        // Row builds.
        splash.gameLibrary.cellViewPrefab = Player.Prefab(RowPath).GetComponent<CellViewRow>();
        splash.gameLibrary.transitionMode = map;

        // Planets as in Story; the next button takes the queued planet, a locked one shows its hint instead.
        (theme.manager, theme.autoTypeTitle) = (manager, Typed("ThemeTitle", theme.transform, "Choose a Planet"));
        // The carousel is a 1280×400 box 60 units above the theme screen's centre, holding both
        // the scroller and the planet controller.
        GameObject carousel = Prefabs.Box("Carousel", theme.transform, 0f, 60f, 1280f, 400f, typeof(CarouselScroller), typeof(PlanetScrollController));
        var scroller = carousel.GetComponent<CarouselScroller>();
        // A 10×10 box at the carousel's own centre, handed to the scroller as centerToCompare.
        scroller.centerToCompare = (RectTransform)Prefabs.Box("Center", carousel.transform, 0f, 0f, 10f, 10f).transform;
        // The scroll panel starts zero wide and 400 high; Planet positions items by the panel's
        // child count, so the panel has to exist before the list below.
        scroller.scrollPanel = (RectTransform)Prefabs.Box("ScrollPanel", carousel.transform, 0f, 0f, 0f, 400f).transform;
        // Five items in this order; Planet puts the first at x 0 and each later one
        // StoryScene.Spacing further right, and each lambda sets one planet flag on its own item.
        scroller.bttn = new List<CarouselScrollItem>
        {
            Planet(scroller, "MosEisley", "Tatooine", "Mos Eisley", p => p.isMosEisley = true),
            Planet(scroller, "DetentionBlock", "Death Star", "Detention Block", p => p.isDeathStarHangar = true),
            Planet(scroller, "EchoBase", "Hoth", "Echo Base", p => p.isEchoBase = true),
            Planet(scroller, "JabbasPalace", "Tatooine", "Jabba's Palace", p => p.isJabbasPalace = true),
            Planet(scroller, "TreetopVillage", "Endor", "Treetop Village", p => p.isBrightTreeVillage = true),
        };
        // The same PlanetScrollController is stored on theme and used below as planets.
        var planets = theme.planetScrollController = carousel.GetComponent<PlanetScrollController>();
        // Planet and level titles share one 800×100 box at y 310; the level label finds that box
        // as the planet label's parent.
        planets.planetTitle = Prefabs.Label("PlanetTitle", Prefabs.Box("Titles", theme.transform, 0f, 310f, 800f, 100f).transform, "");
        planets.levelTitle = Prefabs.Label("LevelTitle", planets.planetTitle.transform.parent, "");
        // Next sits at (500, -300) and switches to heroes; the ThemeChoice added to the same
        // object gets this action as its modeSwitchAction.
        ModeSwitchAction next = Switch("NextButton", theme.transform, state, heroes, 500f);
        planets.queuedThemeButton = next.gameObject.AddComponent<ThemeChoice>();
        planets.queuedThemeButton.modeSwitchAction = next;
        // Theme keeps the next button's GameObject as well as the choice component.
        theme.nextButton = next.gameObject;
        // The planet info panel is 400×200 at y -250 and holds a "Locked" label and an unlock
        // button.
        GameObject info = Prefabs.Box("PlanetInfo", theme.transform, 0f, -250f, 400f, 200f, typeof(Image), typeof(PlanetInfo));
        (info.GetComponent<Sound>().clip, info.GetComponent<Sound>().mixChannel) = (Prefabs.Clip("PlanetLocked", 1), Prefabs.MixChannels[1]);
        Prefabs.Label("LockedText", info.transform, "Locked");
        theme.unlockPlanetInfo = info.GetComponent<PlanetInfo>();
        theme.unlockPlanetInfo.uiButtonUnlock = Prefabs.Button<UIButton>("UnlockButton", info.transform);

        // Heroes in CharacterOption order, each button on to the title.
        (heroes.manager, heroes.autoType) = (manager, Typed("HeroTitle", heroes.transform, "Choose a Hero"));
        // The heroes screen's title rect is its auto-typed title label itself.
        heroes.titleRect = (RectTransform)heroes.autoType.transform;
        // Two empty rects on the heroes screen, one for each side.
        heroes.clashRectLeft = (RectTransform)Scenes.UI("ClashLeft", heroes.transform).transform;
        heroes.clashRectRight = (RectTransform)Scenes.UI("ClashRight", heroes.transform).transform;
        // Hidden positions lie 1000 units left and right of centre.
        heroes.hiddenLeftPostion = new Vector2(-1000f, 0f);
        heroes.hiddenRightPostion = new Vector2(1000f, 0f);
        // ScaleForAspect gets the HeroButtons rect as its only container, and that rect is the
        // parent of every hero button built below.
        GameObject buttons = Scenes.UI("HeroButtons", heroes.transform, typeof(ScaleForAspect));
        buttons.GetComponent<ScaleForAspect>().characterButtonContainers = new[] { (RectTransform)buttons.transform };
        // One button per CharacterOption value, in the enum's value order; the list becomes
        // heroes.characterButtons.
        heroes.characterButtons = System.Enum.GetValues(typeof(CharacterOption)).Cast<CharacterOption>().Select(hero =>
        {
            // x = (value - 3.5) × 150: an option whose value is 0 sits at -525, one of 3 at -75
            // and one of 7 at 525, so values 0 through 7 centre on 0; each button switches to
            // title.
            ModeSwitchAction button = Switch(hero + "Button", buttons.transform, state, title, ((int)hero - 3.5f) * 150f, 0f);
            // CharacterChoice keeps its option and the button's own switch action.
            var choice = button.gameObject.AddComponent<CharacterChoice>();
            (choice.choice, choice.modeSwitch) = (hero, button);
            // Each hero button has a Thumb child carrying an Image and a HeroThumbnail.
            choice.thumb = Scenes.UI("Thumb", button.transform, typeof(Image), typeof(HeroThumbnail)).GetComponent<HeroThumbnail>();
            return choice;
        }).ToList();

        // The title: the keyboard trigger opens the overlay's keyboard on the field; confirm goes on to the map.
        (title.manager, title.autoType) = (manager, Typed("TitleTitle", title.transform, "Name your Game"));
        // A bare TMP_InputField on the title screen holds the game's name.
        title.uiInput = Scenes.UI("TitleInput", title.transform, typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        // The keyboard trigger is a 120×80 button at the title screen's centre with
        // KeyboardTrigger added.
        title.keyboardTrigger = Button<UIButton>("KeyboardTrigger", title.transform, 0f, 0f).gameObject.AddComponent<KeyboardTrigger>();
        // Confirm sits at (300, -300) and switches to map.
        title.modeSwitchAction = Switch("ConfirmTitleButton", title.transform, state, map, 300f);

        // MapScreen has to run before the Back button below, because it assigns map.gameSettings,
        // the panel that button is parented to.
        MapScreen(map, manager, uiCamera, canvas.transform);
        // CaptureScene.Builder receives the play button's outline and the shared library, so it
        // runs after both are made.
        CaptureScene.Builder(canvas.transform, map, manager, state, play.GetComponent<UIButtonOutline>(), splash.gameLibrary);
        // Back sits at (-500, 300) on the game settings panel and returns to splash, the library.
        Switch("BackButton", map.gameSettings.transform, state, splash, -500f, 300f);
        // Two pool objects at the scene root, each given its prefab from a factory registered in
        // RegisterPrefabs.
        new GameObject("BuilderOptionPool", typeof(BuilderOptionPool)).GetComponent<BuilderOptionPool>().prefab = Player.Prefab(OptionPath);
        new GameObject("BuilderBackgroundPool", typeof(BuilderBackgroundPool)).GetComponent<BuilderBackgroundPool>().prefab = Player.Prefab(BackgroundOptionPath);
        // The enemies' stills that the purple options and the room's enemy overlay show, one placeholder each.
        EnemyStill[] stills = System.Enum.GetValues(typeof(EnemyOption)).Cast<EnemyOption>().Where(EnemyUtilities.InfoLookup.ContainsKey)
            .Select(o => new EnemyStill(Prefabs.Art(o.ToString()), o)).ToArray();
        // stills holds only enemy options that have a key in EnemyUtilities.InfoLookup, each with
        // art named after the option; all of them go to tatooineStills, and the other three
        // planets get empty arrays.
        var enemyStills = new GameObject("EnemyStills", typeof(EnemyStills)).GetComponent<EnemyStills>();
        (enemyStills.tatooineStills, enemyStills.hothStills, enemyStills.endorStills, enemyStills.deathstarStills) = (stills, new EnemyStill[0], new EnemyStill[0], new EnemyStill[0]);
        // The EventSystem is what routes pointer input to the buttons, sliders and scroll rects
        // built here; without it none of them gets events.
        new GameObject("EventSystem", typeof(EventSystem));
    }

    // The map: the visualizer's 13×13 tiles (with their placeholder detail sprites), the room overlays, the hero marker,
    // zoom and arrows; the colour picker and room editor that the zoom and theme reach; the game's settings panel.
    static void MapScreen(Map map, BuildManager manager, Camera uiCamera, Transform canvas)
    {
        // The map screen and its visualizer share the one build manager from Build.
        map.manager = manager;
        // The tray is an Image holding the visualizer; tiles, background tray, grid, zoom
        // controls, arrows and the hero area all hang under it.
        GameObject tray = Scenes.UI("MapVisualizer", map.transform, typeof(Image), typeof(MapVisualizer));
        var visual = map.visualizer = tray.GetComponent<MapVisualizer>();
        visual.buildManager = manager;
        // The world-space camera is a new root object with a Camera, outside the canvas.
        visual.worldSpaceCamera = new GameObject("WorldCamera", typeof(Camera)).GetComponent<Camera>();
        visual.tileContainer = (RectTransform)Scenes.UI("Tiles", tray.transform).transform;
        visual.bgTray = (RectTransform)Scenes.UI("BgTray", tray.transform).transform;
        visual.gridRect = (RectTransform)Scenes.UI("Grid", tray.transform).transform;
        // Map tiles come from the MapTilePath factory, each with its Detail child.
        visual.tilePrefab = Player.Prefab(MapTilePath);
        visual.inputReceiver = Scenes.UI("MapInput", tray.transform, typeof(InputReceiver)).GetComponent<InputReceiver>();
        // The room's input is a room's size (13 units, a unit a cell) over the room zoomed into.
        var room = visual.multiSelectController = Prefabs.Box("RoomInput", visual.tileContainer, 0f, 0f, 13f, 13f, typeof(RoomInputReceiver)).GetComponent<RoomInputReceiver>();
        visual.enemyContainer = Scenes.UI("Enemies", visual.tileContainer, typeof(EnemyContainer)).GetComponent<EnemyContainer>();
        visual.storyBlockContainer = Scenes.UI("StoryBlocks", visual.tileContainer, typeof(StoryBlockIndicators)).GetComponent<StoryBlockIndicators>();
        // The shine image is a child of its own container, and Shine gets both the container and
        // the image.
        GameObject shine = Scenes.UI("ShineContainer", visual.tileContainer);
        visual.shine = Scenes.Image("Shine", shine.transform, 1f).AddComponent<Shine>();
        (visual.shine.container, visual.shine.image) = (shine.transform, visual.shine.GetComponent<Image>());
        visual.uiSliderZoom = Scenes.UI("ZoomSlider", tray.transform, typeof(Slider)).GetComponent<Slider>();
        visual.zoomToggle = Prefabs.Button<UIButton>("ZoomToggle", tray.transform);
        // The zoom icon's vertical stem is an image inside the zoom toggle.
        visual.zoomIconVerticalStem = Scenes.Image("ZoomStem", visual.zoomToggle.transform, 1f).GetComponent<Image>();
        // The four arrow buttons and the joystick are children of this Arrows object, which the
        // visualizer holds as mapArrows.
        visual.mapArrows = Scenes.UI("Arrows", tray.transform);
        (visual.upArrow, visual.downArrow, visual.leftArrow, visual.rightArrow) = (Prefabs.Button<UIButtonOutline>("UpArrow", visual.mapArrows.transform),
            Prefabs.Button<UIButtonOutline>("DownArrow", visual.mapArrows.transform), Prefabs.Button<UIButtonOutline>("LeftArrow", visual.mapArrows.transform),
            Prefabs.Button<UIButtonOutline>("RightArrow", visual.mapArrows.transform));
        // The joystick beside the arrows: its knob dragged to the edge moves a room that way.
        GameObject stick = Prefabs.Box("MapJoystick", visual.mapArrows.transform, -500f, -200f, 66f, 66f, typeof(Image), typeof(MapJoystick));
        // The joystick's bounding rect is the 66×66 stick itself and its knob a 40×40 image at the
        // stick's centre, leaving (66 - 40) / 2 = 13 units on each side.
        var joystick = stick.GetComponent<MapJoystick>();
        (joystick.mapVisualizer, joystick.boundingContainer) = (visual, (RectTransform)stick.transform);
        joystick.joystick = (RectTransform)Prefabs.Box("JoystickKnob", stick.transform, 0f, 0f, 40f, 40f, typeof(Image)).transform;
        // Resources' "ReusableSprites/": 169 blank detail sprites of a room's 169 pixels a side, one atlas each.
        Texture2D[] atlases = Enumerable.Range(0, 169).Select(i => new Texture2D(Consts.PIXELS_WIDE_PER_LEVEL, Consts.PIXELS_WIDE_PER_LEVEL) { name = "ReusableSprite" + i }).ToArray();
        // Each sprite covers its whole texture with a centre pivot and is built from atlases in
        // order, so sprite i is cut from atlas i; the two arrays go to the visualizer members with
        // these names.
        Prefabs.Set(visual, "_mapTileSprites", atlases.Select(t => Sprite.Create(t, new Rect(0f, 0f, Consts.PIXELS_WIDE_PER_LEVEL, Consts.PIXELS_WIDE_PER_LEVEL), new Vector2(0.5f, 0.5f))).ToArray());
        Prefabs.Set(visual, "_mapTileAtlases", atlases);

        // The hero's marker in a square on the screen: the zoomed-into room's 13 cells, or the whole map's 13 rooms, a side.
        GameObject area = Prefabs.Box("HeroArea", tray.transform, 0f, 0f, 650f, 650f);
        GameObject hero = Prefabs.Box("HeroPlacement", area.transform, 0f, 0f, 50f, 50f, typeof(CanvasGroup), typeof(UIHeroPlacement), typeof(Sound));
        ((RectTransform)hero.transform).anchorMin = ((RectTransform)hero.transform).anchorMax = Vector2.zero;
        var placement = visual.uiHero = hero.GetComponent<UIHeroPlacement>();
        (placement.mapVisualizer, placement.containerRect, placement.inputCamera) = (visual, (RectTransform)area.transform, uiCamera);
        (placement.canvasGroup, placement.sound) = (hero.GetComponent<CanvasGroup>(), hero.GetComponent<Sound>());
        (placement.sound.clip, placement.sound.mixChannel) = (Prefabs.Clip("HeroMove", 1), Prefabs.MixChannels[0]);
        // The marker's hero thumbnail is a child Image with HeroThumbnail.
        placement.heroThumb = Scenes.UI("HeroThumb", hero.transform, typeof(Image), typeof(HeroThumbnail)).GetComponent<HeroThumbnail>();
        // Four caret rects, in the order top, right, bottom, left.
        placement.carets = new[] { "Top", "Right", "Bottom", "Left" }.Select(c => (RectTransform)Scenes.UI(c + "Caret", hero.transform).transform).ToArray();

        // The colour picker is a child of the map screen, not of the tray, and holds the
        // visualizer.
        GameObject colors = Scenes.UI("ColorSelect", map.transform, typeof(ColorSelectController));
        var picker = visual.colorSelectController = colors.GetComponent<ColorSelectController>();
        picker.mapVisualizer = visual;
        // The empty colour toggle becomes emptyMode: Blank with isEmptyMode set, unlike the Blank
        // eraser Tool makes below, which leaves isEmptyMode unset.
        var empty = Prefabs.Button<UIButtonToggle>("EmptyColor", colors.transform);
        empty.children = new Graphic[0];
        picker.emptyMode = empty.gameObject.AddComponent<BlockColorMode>();
        (picker.emptyMode.blockColor, picker.emptyMode.isEmptyMode) = (BlockColor.Blank, true);
        // BlockLabel is added to an empty label on the picker.
        picker.blockLabel = Prefabs.Label("BlockLabel", colors.transform, "").gameObject.AddComponent<BlockLabel>();

        // One RoomEditController is shared by the build manager and the map screen.
        GameObject editor = Scenes.UI("RoomEdit", map.transform, typeof(RoomEditController));
        var edit = manager.roomEditController = map.roomEditController = editor.GetComponent<RoomEditController>();
        (edit.roomInputReceiver, edit.colorSelectController, edit.mapVisualizer, edit.buildManager) = (room, picker, visual, manager);
        // Decorate gets the same manager, picker, visualizer and room input as the editor, plus
        // the enemy container and an empty hint.
        var decorate = edit.decorateMode = Scenes.UI("Decorate", editor.transform, typeof(Decorate)).GetComponent<Decorate>();
        (decorate.buildManager, decorate.colorSelectController, decorate.mapVisualizer, decorate.inputReceiver) = (manager, picker, visual, room);
        (decorate.enemyContainer, decorate.autoType) = (visual.enemyContainer, Typed("DecorateHint", decorate.transform, ""));
        // Its options scroll in a grid-laid content; options start as an empty list and outlines
        // as an empty array.
        decorate.scrollRect = Scenes.UI("Options", decorate.transform, typeof(ScrollRect)).GetComponent<ScrollRect>();
        decorate.scrollRect.content = (RectTransform)Scenes.UI("Content", decorate.scrollRect.transform, typeof(GridLayoutGroup)).transform;
        decorate.options = new List<UIBuilderOption>();
        decorate.outlines = new Image[0];
        // This tab's ModeSwitchAction has the room editor as its state controller, so it switches
        // the editor's own modes, not the screens; it sits at (0, -300) in the editor.
        decorate.tab = Switch("DecorateTab", editor.transform, edit, decorate).gameObject.AddComponent<RoomEditTab>();
        (decorate.tab.controller, decorate.tab.overlay) = (edit, Scenes.Image("Overlay", decorate.tab.transform, 0f).GetComponent<Image>());
        // The background mode mirrors decorate: the same four references, its own grid scroll
        // rect, empty options and outlines, and an empty hint.
        var backgrounds = edit.roomBackgroundMode = Scenes.UI("RoomBackground", editor.transform, typeof(RoomBackground)).GetComponent<RoomBackground>();
        (backgrounds.buildManager, backgrounds.colorSelectController, backgrounds.mapVisualizer, backgrounds.inputReceiver) = (manager, picker, visual, room);
        backgrounds.scrollRect = Scenes.UI("BackgroundOptions", backgrounds.transform, typeof(ScrollRect)).GetComponent<ScrollRect>();
        backgrounds.scrollRect.content = (RectTransform)Scenes.UI("Content", backgrounds.scrollRect.transform, typeof(GridLayoutGroup)).transform;
        (backgrounds.options, backgrounds.outlines) = (new List<UIBuilderOption>(), new Image[0]);
        backgrounds.autoType = Typed("BackgroundHint", backgrounds.transform, "");
        // The background tab, at (200, -300), switches the editor to backgrounds; the editor's
        // tabs and modes list decorate first, then backgrounds.
        var backgroundTab = Switch("BackgroundTab", editor.transform, edit, backgrounds, 200f).gameObject.AddComponent<RoomEditTab>();
        (backgroundTab.controller, backgroundTab.overlay) = (edit, Scenes.Image("Overlay", backgroundTab.transform, 0f).GetComponent<Image>());
        (edit.tabs, edit.modes) = (new[] { decorate.tab, backgroundTab }, new Mode[] { decorate, backgrounds });
        // The colour tools (each to the decorate tab, the empty one too), as PurpleColor ... WhiteColor, and the eraser, BlankColor.
        (picker.emptyMode.forceTab, picker.emptyMode.forceModeSwitch) = (decorate.tab, decorate.tab.GetComponent<ModeSwitchAction>());
        // Index 0 is the empty mode, then Red, Yellow, Green, Blue, Purple, Orange, Pink and
        // White, with the Blank eraser last: ten modes. Every tool, like the empty mode, forces
        // the decorate tab and its switch action, so the tab has to exist first.
        picker.modes = new Mode[] { picker.emptyMode, Tool<RedDeco>(BlockColor.Red, picker, decorate), Tool<YellowDeco>(BlockColor.Yellow, picker, decorate),
            Tool<GreenDeco>(BlockColor.Green, picker, decorate), Tool<BlueDeco>(BlockColor.Blue, picker, decorate),
            Tool<PurpleDeco>(BlockColor.Purple, picker, decorate), Tool<OrangeDeco>(BlockColor.Orange, picker, decorate),
            Tool<PinkDeco>(BlockColor.Pink, picker, decorate), Tool<WhiteDeco>(BlockColor.White, picker, decorate), Tool<BlankDeco>(BlockColor.Blank, picker, decorate) };

        (room.mapVisualizer, room.roomEditController, room.colorSelectController, room.inputCamera) = (visual, edit, picker, uiCamera);
        // Dimming tiles come from DimPath; the paint and erase clips use the first mix channel.
        room.tilePrefab = Player.Prefab(DimPath);
        (room.paintclip, room.eraseclip, room.mixchannel) = (Prefabs.Clip("Paint", 1), Prefabs.Clip("Erase", 1), Prefabs.MixChannels[0]);
        (visual.enemyContainer.mapVisualizer, visual.enemyContainer.roomEditController) = (visual, edit);
        // Enemy tiles come from EnemyPath; the enemy container knows both the visualizer and the
        // room editor.
        visual.enemyContainer.tilePrefab = Player.Prefab(EnemyPath);
        (visual.storyBlockContainer.mapVisualizer, visual.storyBlockContainer.tilePrefab) = (visual, Player.Prefab(StoryPath));

        // The game's settings: on the whole map's view only (zoom 0), slid off below at the others.
        GameObject settings = Scenes.UI("GameSettings", map.transform, typeof(GameSettings), typeof(UIMovable), typeof(MapZoomListener));
        (settings.GetComponent<MapZoomListener>().mapVisualizer, settings.GetComponent<MapZoomListener>().availableLevels) = (visual, new[] { MapVisualizer.ZOOM_NONE });
        (settings.GetComponent<UIMovable>().shouldAnimate, settings.GetComponent<UIMovable>().hiddenPosition) = (false, new Vector2(0f, -2000f));
        // The map keeps the GameSettings component; its title label and hero thumbnail are
        // children of the same panel.
        map.gameSettings = settings.GetComponent<GameSettings>();
        map.gameSettings.uiTitle = Prefabs.Label("GameTitle", settings.transform, "");
        map.gameSettings.heroThumb = Scenes.UI("GameHero", settings.transform, typeof(Image), typeof(HeroThumbnail)).GetComponent<HeroThumbnail>();
    }

    // A screen, hidden (zero scale) until its controller enters it.
    static T Screen<T>(string name, Transform canvas, StateController state) where T : Mode
    {
        GameObject go = Scenes.UI(name, canvas, typeof(T));
        // Zero scale keeps the screen invisible; Build sets home and splash back to one.
        go.transform.localScale = Vector3.zero;
        return go.GetComponent<T>();
    }

    // A small button at (x, y) from its parent's centre.
    static T Button<T>(string name, Transform parent, float x, float y) where T : UIButton
        => Prefabs.Box(name, parent, x, y, 120f, 80f, typeof(Image)).AddComponent<T>();

    /// <summary>
    /// The defaults centre a button 300 below its parent's centre; this form uses a plain UIButton.
    /// </summary>
    static ModeSwitchAction Switch(string name, Transform parent, StateController state, Mode mode, float x = 0f, float y = -300f)
        => Switch<UIButton>(name, parent, state, mode, x, y);

    /// <summary>
    /// The state controller may be the top-level one or the room editor, which is how the editor's
    /// tabs reuse this.
    /// </summary>
    static ModeSwitchAction Switch<T>(string name, Transform parent, StateController state, Mode mode, float x = 0f, float y = -300f) where T : UIButton
    {
        // ModeSwitchAction sits on the button's own object, so callers can find it again with
        // GetComponent, as the colour tools do.
        var action = Button<T>(name, parent, x, y).gameObject.AddComponent<ModeSwitchAction>();
        (action.stateController, action.mode) = (state, mode);
        return action;
    }

    /// <summary>
    /// A colour tool: a toggle named after its colour, such as "RedColor", under the picker, with
    /// an empty children array.
    /// </summary>
    static T Tool<T>(BlockColor color, ColorSelectController picker, Decorate decorate) where T : BlockColorMode
    {
        var button = Prefabs.Button<UIButtonToggle>(color + "Color", picker.transform);
        button.children = new Graphic[0];
        // The mode gets its colour and forces the decorate tab and that tab's switch action.
        var mode = button.gameObject.AddComponent<T>();
        (mode.blockColor, mode.forceTab, mode.forceModeSwitch) = (color, decorate.tab, decorate.tab.GetComponent<ModeSwitchAction>());
        return mode;
    }

    /// <summary>
    /// A label with its starting text plus an AutoType on the same object; several callers pass an
    /// empty string.
    /// </summary>
    static AutoType Typed(string name, Transform parent, string text) => Prefabs.Label(name, parent, text).gameObject.AddComponent<AutoType>();

    static CarouselScrollItem Planet(CarouselScroller scroller, string name, string planetName, string levelName, System.Action<PlanetScrollItem> flag)
    {
        // scrollPanel.childCount counts items already placed, so the first lands at x 0 and the
        // third at 2 × Spacing; each is 300×300 with Image, UIButton and PlanetScrollItem.
        GameObject go = Prefabs.Box(name, scroller.scrollPanel, scroller.scrollPanel.childCount * StoryScene.Spacing, 0f, 300f, 300f, typeof(Image), typeof(UIButton), typeof(PlanetScrollItem));
        var item = go.GetComponent<PlanetScrollItem>();
        (item.planetName, item.levelName) = (planetName, levelName);
        // flag sets the one planet boolean its caller chose.
        flag(item);
        return item;
    }

    // A row of three games: each its outline, title, locale background and hero.
    static GameObject Row()
    {
        // A 1200×300 row with no parent; its cellIdentifier matches the row's name.
        GameObject row = Prefabs.Box("LibraryRow", null, 0f, 0f, 1200f, 300f, typeof(CellViewRow));
        var cells = row.GetComponent<CellViewRow>();
        cells.cellIdentifier = "LibraryRow";
        // Three cells at x = (i - 1) × 400, that is -400, 0 and 400; each is 380 wide, leaving 20
        // units between neighbours.
        cells.rowCellViews = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject cell = Prefabs.Box("Game" + i, row.transform, (i - 1) * 400f, 0f, 380f, 300f, typeof(UILibraryItem), typeof(GameLibraryItem), typeof(AudioSource));
            var ui = cell.GetComponent<UILibraryItem>();
            ui.outline = Scenes.Image("Outline", cell.transform, 1f).GetComponent<Image>();
            // The cell's background has a RawImage renderer child, as a background option does.
            ui.uiBackground = Scenes.UI("Background", cell.transform, typeof(UIBackground)).GetComponent<UIBackground>();
            ui.uiBackground.rendererRect = (RectTransform)Scenes.UI("Renderer", ui.uiBackground.transform, typeof(RawImage)).transform;
            ui.infoContainer = (RectTransform)Scenes.UI("Info", cell.transform).transform;
            // The title label sits inside the Info container that the item keeps.
            ui.uiTextTitle = Prefabs.Label("Title", ui.infoContainer, "");
            Scenes.UI("Hero", cell.transform, typeof(Image), typeof(HeroThumbnail));
            // Each cell asks Player.Prefab for the GameMenuPath object and keeps its
            // UILibraryGameMenu.
            ui.gameDetailsMenu = Player.Prefab(GameMenuPath).GetComponent<UILibraryGameMenu>();
            // The open sound is the cell's own AudioSource.
            cell.GetComponent<GameLibraryItem>().openGameSound = cell.GetComponent<AudioSource>();
            // The array holds GameLibraryItems, one per cell.
            return cell.GetComponent<GameLibraryItem>();
        }).ToArray();
        return row;
    }

    // The game-details menu: the overview (titles, counts, date, outline, hero, planet, minimap; edit, delete and publish; the
    // arcade's play, download, report, like and admin buttons, which the builder hides), publish's warning, delete's confirmation,
    // the admin's note and the report form.
    static GameObject GameMenu()
    {
        GameObject root = Scenes.UI("GameMenu", null, typeof(UILibraryGameMenu));
        var menu = root.GetComponent<UILibraryGameMenu>();
        // menuPanels starts empty, and each Prefabs.Panel call below receives the menu.
        menu.menuPanels = new List<UIMenuPanel>();
        Transform overview = Prefabs.Panel("OverviewPanel", root.transform, menu, false).transform;
        menu.overviewPanel = overview.GetComponent<UIMenuPanel>();
        // Text, Art and Button build only under the overview panel; the later panels use Prefabs
        // directly.
        TextMeshProUGUI Text(string name) => Prefabs.Label(name, overview, "");
        (menu.gameTitle, menu.gameTitleB, menu.builderName, menu.playCount) = (Text("MenuTitle"), Text("MenuTitleB"), Text("BuilderName"), Text("PlayCount"));
        (menu.roomCount, menu.publishDate) = (Text("RoomCount"), Text("PublishDate"));
        Image Art(string name) => Scenes.Image(name, overview, 1f).GetComponent<Image>();
        (menu.outline, menu.plusButton, menu.levelPlanet, menu.likeIndicator) = (Art("MenuOutline"), Art("PlusButton"), Art("LevelPlanet"), Art("LikeIndicator"));
        // The hero and minimap are built on the overview but not kept in a menu field.
        Scenes.UI("MenuHero", overview, typeof(Image), typeof(HeroThumbnail));
        Scenes.UI("Minimap", overview, typeof(RawImage), typeof(Minimap));
        UIButton Button(string name) => Prefabs.Button<UIButton>(name, overview);
        (menu.editGameButton, menu.deleteGameButton, menu.publishGameButton) = (Button("EditGameButton"), Button("DeleteGameButton"), Button("PublishGameButton"));
        (menu.playGameButton, menu.downloadButton, menu.reportFlagButton) = (Button("PlayGameButton"), Button("DownloadButton"), Button("ReportFlagButton"));
        (menu.addToFavoritesButton, menu.adminFeedbackButton) = (Button("FavoriteButton"), Button("AdminFeedbackButton"));
        Prefabs.Label("Label", menu.downloadButton.transform, "Download");
        Prefabs.Label("Label", menu.addToFavoritesButton.transform, "Favorite");
        // The admin's note shows on the owner's game only when it has one.
        menu.adminFeedbackButton.transform.localScale = Vector3.zero;
        // The favourites section groups the favourite button, which is moved into it below.
        menu.favoritesSection = Scenes.UI("FavoritesSection", overview);
        // SetParent with false keeps the button's local position, rotation and scale.
        menu.addToFavoritesButton.transform.SetParent(menu.favoritesSection.transform, false); // hidden when signed out
        // The under-layer art is made on the overview, not in the favourites section.
        menu.favoritesButtonUnderLayer = Art("FavoriteUnderLayer");
        menu.loadingIndicator = (RectTransform)Scenes.UI("MenuLoading", overview).transform;
        // No HideWhileLoading parts are built, so the array is empty.
        menu.hideWhileLoading = new HideWhileLoading[0];
        (menu.jabbasPalacePlanet, menu.mosEisleyPlanet, menu.hothPlanet, menu.endorPlanet, menu.deathStarPlanet) =
            (Prefabs.Art("jabbasPalacePlanet"), Prefabs.Art("mosEisleyPlanet"), Prefabs.Art("hothPlanet"), Prefabs.Art("endorPlanet"), Prefabs.Art("deathStarPlanet"));

        // The publish, delete, admin and report panels are created with true, while the overview
        // was created with false.
        GameObject publish = Prefabs.Panel("PublishPanel", root.transform, menu, true);
        menu.publishGamePanel = publish.GetComponent<UIMenuPanel>();
        menu.publishAfterWarningButton = Prefabs.Button<PublishButton>("PublishAfterWarningButton", publish.transform);
        Prefabs.Label("Label", menu.publishAfterWarningButton.transform, "Publish");
        // The delete panel carries DeleteGamePanel, with cancel and confirm buttons.
        var delete = Prefabs.Panel("DeletePanel", root.transform, menu, true, typeof(DeleteGamePanel)).GetComponent<DeleteGamePanel>();
        menu.deleteGamePanel = delete;
        delete.cancelButton = Prefabs.Button<UIButton>("CancelDeleteButton", delete.transform);
        delete.deleteGameButton = Prefabs.Button<UIButton>("ConfirmDeleteButton", delete.transform);
        GameObject admin = Prefabs.Panel("AdminFeedbackPanel", root.transform, menu, true);
        menu.adminFeedbackPanel = admin.GetComponent<UIMenuPanel>();
        (menu.adminTitle, menu.adminFeedback) = (Prefabs.Label("AdminTitle", admin.transform, ""), Prefabs.Label("AdminFeedback", admin.transform, ""));
        // The report panel holds a comments field, two toggles, a send button and an error label
        // with its fixed text.
        var report = menu.reportGamePanel = Prefabs.Panel("ReportPanel", root.transform, menu, true, typeof(ReportGamePanel)).GetComponent<ReportGamePanel>();
        report.reportGameComments = Scenes.UI("ReportComments", report.transform, typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        report.offensiveToggle = Scenes.UI("OffensiveToggle", report.transform, typeof(Toggle)).GetComponent<Toggle>();
        report.brokenToggle = Scenes.UI("BrokenToggle", report.transform, typeof(Toggle)).GetComponent<Toggle>();
        report.reportGameButton = Prefabs.Button<UIButton>("ReportGameButton", report.transform);
        report.uiTextErrorMessage = Prefabs.Label("ReportError", report.transform, "Tell us what is wrong");
        return root;
    }

    // The overlay's keyboard: a key a letter (its label the letter), space, backspace, done, and the story block's options.
    static GameObject Keyboard()
    {
        GameObject root = Scenes.UI("Keyboard", null, typeof(KeyboardController));
        // anchorMax (1, 0.5) puts the keyboard's top-right anchor at the parent's right edge,
        // halfway up.
        root.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 0.5f);
        var keyboard = root.GetComponent<KeyboardController>();
        keyboard.uiText = Prefabs.Label("KeyboardText", root.transform, "");
        // Column i % 10 gives x = (col - 4.5) × 100 and row i / 10 gives y = -100 × row: Q at
        // (-450, 0), A at (-450, -100), Z (index 19) at (450, -100), X at (-450, -200), M at (50,
        // -200).
        keyboard.characterKeys = Keys.Select((k, i) => Key("Key" + k, root.transform, k, (i % 10 - 4.5f) * 100f, -100f * (i / 10))).ToArray();
        // Space, backspace and done share y -300, one row below the last letters, at x 0, 500 and
        // 600.
        keyboard.spaceKey = Key("SpaceKey", root.transform, " ", 0f, -300f);
        keyboard.backspaceKey = Key("BackspaceKey", root.transform, "<", 500f, -300f);
        keyboard.doneKey = Key("DoneKey", root.transform, "Done", 600f, -300f);
        // The story options container holds the checkpoint key at (-500, 200) and the end key at
        // (500, 200), both relative to it.
        keyboard.storyOptions = Scenes.UI("StoryOptions", root.transform);
        keyboard.checkpointKey = Key("CheckpointKey", keyboard.storyOptions.transform, "Checkpoint", -500f, 200f);
        keyboard.endFlagKey = Key("EndFlagKey", keyboard.storyOptions.transform, "End", 500f, 200f);
        return root;
    }

    static UIButtonKey Key(string name, Transform parent, string label, float x, float y)
    {
        // A 90×90 box with an Image, Outline and Shadow effects and a child label; UIButtonKey is
        // added last and returned.
        GameObject key = Prefabs.Box(name, parent, x, y, 90f, 90f, typeof(Image));
        key.AddComponent<Outline>();
        key.AddComponent<Shadow>();
        Prefabs.Label("Label", key.transform, label);
        return key.AddComponent<UIButtonKey>();
    }
}
