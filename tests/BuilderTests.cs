using System.IO;
using System.Linq;
using GameBuilder;
using GarvaRio;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class BuilderTests : PlayTest
{
    static Mode Current => BuildStateController.Instance.currentMode;

    static Color Thumb(string hero) => GameObject.Find(hero + "Button").GetComponentInChildren<HeroThumbnail>().GetComponent<Image>().color;

    static Game Saved(string title)
    {
        var game = new Game();
        game.SetLocale(Locale.HothA);
        game.SetTitle(title);
        Assert.True(game.Save());
        return game;
    }

    // The titles that the library's cells show.
    static string[] Listed => Object.FindObjectsOfType<UILibraryItem>().Where(c => c.infoContainer.localScale == Vector3.one).Select(c => c.uiTextTitle.text).ToArray();

    // A tap on a cell of the room zoomed into.
    static void Tap(int c, int r)
    {
        Assert.True(Pointer.Click(GameObject.Find("RoomInput"), new Vector2((c + 0.5f) / 13f, (r + 0.5f) / 13f)));
        Player.Run(0.5f);
    }

    // The point (x, y from 0 to 1) of a UI object on the screen.
    static Vector2 ScreenAt(string name, float x, float y)
    {
        var rect = (RectTransform)GameObject.Find(name).transform;
        Vector3 at = rect.TransformPoint(new Vector3(rect.rect.x + rect.rect.width * x, rect.rect.y + rect.rect.height * y, 0f));
        return RectTransformUtility.WorldToScreenPoint(GameObject.Find("UICamera").GetComponent<Camera>(), at);
    }

    // The hero's marker dragged onto cell (c, r) of its square (the room's cell, or on the whole map's view its room).
    static void DragHero(int c, int r)
    {
        Vector2 to = ScreenAt("HeroArea", (c + 0.5f) / 13f, (r + 0.5f) / 13f);
        Assert.True(Pointer.Drag(GameObject.Find("HeroPlacement"), to - ScreenAt("HeroPlacement", 0.5f, 0.5f), 0.2f));
        Player.Run(0.5f);
    }

    // The game (its room at the map's centre) as game.json holds it, a second and a half after the last edit.
    static Game SavedGame(Game game)
    {
        Player.Run(1.5f);
        return new Game(File.ReadAllText(Game.MyProjectPath() + "/" + game.id + "/" + Game.Filename));
    }

    static Level SavedRoom(Game game) => SavedGame(game).levels[Level.DefaultLocation];

    [Fact]
    public void ARoomsCapturedBlocksTakeEnemiesSkinsStoriesActionsAndPowerUpsAnEraseAndABackgroundEachSavedASecondLaterAndPlayTestQuitsBackToTheMap()
    {
        BootHome();
        Game game = Saved("Room Game");
        // Purple, yellow, red, green, white, orange and pink blocks over a blue floor, as a capture leaves the room.
        game.SetLevelAtLocation(Level.DefaultLocation, new Level(Level.DefaultLocation, Room("PYR.G.WOOK...", "BBBBBBBBBBBBB")));
        Assert.True(game.Save());
        Open("GameBuilder");
        Click("MyGamesButton");
        Click("Room Game");
        Click("EditGameButton");
        Player.Run(1f);
        Assert.IsType<Map>(Current);

        var decorate = Object.FindObjectOfType<Decorate>();
        Click("PurpleColor");
        Assert.NotEmpty(decorate.options);
        Project enemy = ((UIDecoOption)decorate.currentOption).project;
        Tap(0, 1);
        Assert.Equal(enemy, Object.FindObjectOfType<BuildManager>().GetCurrentLevel().GetProjectAtLocation(new GridLocation(0, 1)));
        Project savedEnemy = SavedRoom(game).GetProjectAtLocation(new GridLocation(0, 1));
        Assert.Equal((enemy.projectIdxID, enemy.type), (savedEnemy?.projectIdxID, savedEnemy?.type));

        Click("RedColor");
        Project skin = ((UIDecoOption)decorate.currentOption).project;
        Tap(2, 1);
        Assert.Equal(skin.id, SavedRoom(game).GetProjectAtLocation(new GridLocation(2, 1))?.id);

        foreach ((string color, int c, int r) in new[] { ("Yellow", 1, 1), ("Blue", 3, 0) })
        {
            Click(color + "Color");
            Project autoSkin = ((UIDecoOption)decorate.currentOption).project;
            Tap(c, r);
            Assert.Equal(autoSkin.id, SavedRoom(game).GetProjectAtLocation(new GridLocation(c, r))?.id);
        }

        Click("GreenColor");
        Project decal = ((UIDecoOption)decorate.currentOption).project;
        Tap(4, 1);
        Assert.Equal(decal.id, SavedRoom(game).GetProjectAtLocation(new GridLocation(4, 1))?.id);

        Click("BlankColor");
        Tap(0, 1);
        Level room = SavedRoom(game);
        Assert.Equal((byte)BlockColor.Blank, room.wireframe[13]);
        Assert.False(room.deco.ContainsKey(new GridLocation(0, 1)));
        Assert.Equal(skin.id, room.GetProjectAtLocation(new GridLocation(2, 1))?.id);

        // White: its marker opens the keyboard's story mode; the text, checkpoint and end flag are saved as WhiteData.
        Click("WhiteColor");
        var marker = Object.FindObjectOfType<StoryBlockIndicators>().tiles[6, 1];
        Assert.True(marker.isActive);
        Assert.NotEqual(1f - 5.25f, marker.rect.anchoredPosition.y); // it bobs
        Assert.True(Pointer.Click(marker.gameObject));
        Player.Run(0.5f);
        foreach (string key in new[] { "KeyH", "KeyI", "CheckpointKey", "DoneKey" }) Click(key);
        Assert.Equal(StoryBehavior.Checkpoint, (SavedRoom(game).configData[new GridLocation(6, 1)] as WhiteData)?.behavior);
        // Opened again, it keeps its text.
        Assert.True(Pointer.Click(marker.gameObject));
        foreach (string key in new[] { "EndFlagKey", "DoneKey" }) Click(key);
        Game saved = SavedGame(game);
        var story = saved.levels[Level.DefaultLocation].configData[new GridLocation(6, 1)] as WhiteData;
        Assert.Equal(("HI", StoryBehavior.EndFlag), (story?.text, story?.behavior));
        Assert.Equal(new WorldLocation(Level.DefaultLocation, new GridLocation(6, 1)), saved.gameEndFlag);

        // Orange takes a keyed door and an air jet, pink a power-up crate, each saved with its config.
        Click("OrangeColor");
        (int c, int option)[] picks = { (7, 6), (8, 4) };
        foreach (var (c, option) in picks)
        {
            Assert.True(Pointer.Click(Program.Find("DecoOption#" + (option + 1))));
            Tap(c, 1);
        }
        Click("PinkColor");
        Assert.True(Pointer.Click(decorate.options[1].gameObject));
        Tap(9, 1);
        room = SavedRoom(game);
        var (door, jet, crate) = ((OrangeData)room.configData[new GridLocation(7, 1)], (OrangeData)room.configData[new GridLocation(8, 1)], (PinkData)room.configData[new GridLocation(9, 1)]);
        Assert.Equal((ActionBlock.KeyedDoor, ActionBlock.AirJet, Direction.Up, PowerUp.Bombs), (door.actionBlock, jet.actionBlock, jet.airJet.direction, crate.powerUp));
        Assert.Equal(new GridLocation(9, 1), crate.location);

        Click("BackgroundTab");
        var backgrounds = Object.FindObjectOfType<RoomBackground>();
        Assert.True(Pointer.Click(Program.Find("BackgroundOption#2")));
        Assert.Equal(ThemeOf(Locale.HothA).roomBackgrounds[0].id, SavedRoom(game).levelBackground?.id);
        // Opened again, the list scrolls to that background, the second cell of the grid.
        Click("DecorateTab");
        Click("BackgroundTab");
        var grid = backgrounds.scrollRect.content.GetComponent<GridLayoutGroup>();
        Assert.Equal((grid.cellSize.x + grid.spacing.x + grid.padding.left) / backgrounds.scrollRect.content.sizeDelta.x, backgrounds.scrollRect.horizontalNormalizedPosition, 3);

        // Play-test starts at the hero's start; quitting from the pause menu comes back to the map.
        Click("TestButton");
        Assert.IsType<GameBuilder.Test>(Current);
        Assert.NotNull(GameplayController.Instance.player);
        Assert.Equal(game.heroStartPosition.ToPosition().x, At.x, 1);
        Click("PauseButton");
        Click("QuitButton");
        Assert.IsType<Map>(Current);
        Assert.True(GameplayController.Instance.player == null);

        // The level's end (as the end flag calls it) shows the end popup, whose back button returns to the map.
        Click("TestButton");
        GameplayController.Instance.EndCurrentGame();
        Player.Run(1f);
        Assert.True(Pointer.Click(Object.FindObjectOfType<UIPopupEndGame>().backToMainButtonA.gameObject));
        Player.Run(1f);
        Assert.IsType<Map>(Current);
    }

    [Fact]
    public void ASavedGameIsDeletedFromTheLibraryAndAnotherOpensToTheMapWhoseArrowsSwipesJoystickZoomAndHeroMarkerSetTheHerosStart()
    {
        BootHome();
        Game kept = Saved("Kept Game"), gone = Saved("Gone Game");
        Open("GameBuilder");
        Click("MyGamesButton");
        Click("Gone Game");
        Assert.Equal("Gone Game", Object.FindObjectOfType<UILibraryGameMenu>().gameTitle.text);
        Click("DeleteGameButton");
        Click("ConfirmDeleteButton");
        Player.Run(1f);
        Assert.Null(Object.FindObjectOfType<UILibraryGameMenu>());
        Assert.Equal(new[] { "Kept Game" }, Listed);
        Assert.False(Directory.Exists(Game.MyProjectPath() + "/" + gone.id));

        Click("Kept Game");
        Click("EditGameButton");
        Player.Run(1f);
        Assert.IsType<Map>(Current);
        Assert.Equal(kept.id, Object.FindObjectOfType<BuildManager>().game.id);
        Assert.Equal("Kept Game", Object.FindObjectOfType<GameSettings>().uiTitle.text);

        // The arrow keys and buttons move between rooms, and the hero's start room follows.
        Game game = Object.FindObjectOfType<BuildManager>().game;
        Assert.Equal(new GridLocation(6, 6), game.heroStartPosition.levelLocationInWorld);
        Press(KeyCode.RightArrow);
        Assert.Equal(new GridLocation(7, 6), game.heroStartPosition.levelLocationInWorld);
        Press(KeyCode.UpArrow);
        Assert.Equal(new GridLocation(7, 7), game.heroStartPosition.levelLocationInWorld);
        Click("LeftArrow");
        Assert.Equal(new GridLocation(6, 7), game.heroStartPosition.levelLocationInWorld);

        // The hero's marker sets the start cell in the room; zoomed out (the settings shown), it picks the start room.
        DragHero(3, 4);
        Assert.Equal(new WorldLocation(new GridLocation(6, 7), new GridLocation(3, 4)), game.heroStartPosition);
        var (visual, settings) = (Object.FindObjectOfType<MapVisualizer>(), Object.FindObjectOfType<GameSettings>().GetComponent<UIMovable>());
        Assert.False(settings.isVisible);
        Click("ZoomToggle");
        Assert.Equal((visual.zoomLevels[0], true), (visual.currentZoom, settings.isVisible));
        DragHero(2, 9);
        Assert.Equal(new WorldLocation(new GridLocation(2, 9), new GridLocation(3, 4)), game.heroStartPosition);
        Click("ZoomToggle");
        Assert.Equal((visual.zoomLevels[2], false), (visual.currentZoom, settings.isVisible));

        // A swipe left in the room moves a room right; the joystick pushed up, then down and left, moves up, then diagonally.
        (string target, Vector2 delta, int c, int r)[] moves = { ("RoomInput", new Vector2(-300f, 0f), 3, 9), ("MapJoystick", new Vector2(0f, 100f), 3, 10), ("MapJoystick", new Vector2(-100f, -100f), 2, 9) };
        foreach (var (target, delta, c, r) in moves)
        {
            Assert.True(Pointer.Drag(GameObject.Find(target), delta, 0.2f));
            Player.Run(1f);
            Assert.Equal(new GridLocation(c, r), game.heroStartPosition.levelLocationInWorld);
        }
    }

    [Fact]
    public void LibraryListsASavedGameAndANewGameGoesThroughPlanetHeroAndTitleToTheMapSavedAndBack()
    {
        BootHome();
        var old = new Game();
        old.SetLocale(Locale.HothA);
        old.SetTitle("Old Game");
        Assert.True(old.Save());
        Open("GameBuilder");
        Click("MyGamesButton");
        var oldCell = GameObject.Find("Old Game").GetComponent<GameLibraryItem>();
        Assert.Equal(Locale.HothA, oldCell.gameMeta.locale);
        Assert.NotNull(oldCell.ui.uiBackground.rendererRect.GetComponent<RawImage>().texture);

        // A locked planet hides the next button and shows its hint; Mos Eisley is open.
        Click("CreateButton");
        Assert.IsType<GameBuilder.Theme>(Current);
        Click("EchoBase");
        Player.Run(1f);
        Assert.False(GameObject.Find("NextButton")?.activeInHierarchy ?? false);
        Assert.NotEqual(Vector3.zero, GameObject.Find("PlanetInfo").transform.localScale);
        Click("MosEisley");
        Player.Run(1f);
        Click("NextButton");
        Assert.IsType<CharacterSelect>(Current);

        // Han is locked: greyed, and his button does nothing.
        Assert.Equal(Color.white, Thumb("Luke"));
        Assert.NotEqual(Color.white, Thumb("Han"));
        Click("HanButton");
        Assert.IsType<CharacterSelect>(Current);
        Click("LukeButton");
        Assert.IsType<Title>(Current);

        Click("KeyboardTrigger");
        // The field starts from the default title.
        for (int i = 0; i < Game.DefaultTitle.Length; i++) Click("BackspaceKey");
        foreach (string key in new[] { "KeyH", "KeyO", "KeyT", "KeyH" }) Click(key);
        Click("DoneKey");
        Click("ConfirmTitleButton");
        Assert.IsType<Map>(Current);
        Player.Run(2f);

        Game game = Object.FindObjectOfType<BuildManager>().game;
        Game back = new Game(File.ReadAllText(Game.MyProjectPath() + "/" + game.id + "/" + Game.Filename));
        Assert.Equal(("HOTH", Locale.TatooineB, CharacterOption.Luke), (back.title, back.locale, back.heroChoice));
        Assert.True(back.levels.ContainsKey(Level.DefaultLocation));

        // Back in the library, the new game is listed first.
        Click("BackButton");
        Assert.IsType<Splash>(Current);
        Assert.Equal(new[] { "HOTH", "Old Game" }, Object.FindObjectOfType<CellViewRow>().rowCellViews.Take(2).Select(c => c.ui.uiTextTitle.text));
    }
}

