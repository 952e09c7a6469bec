/*
 * Plays a light-side mission through its blocks to the end popup and the completion shown on
 * Story. It then checks checkpoint handoff and quitting between missions, story tiles as rooms
 * stream, air jets, camera shake and ice sliding. Many checks find a tile by its exact local x.
 * PlayRooms builds a game from letter-grid rooms laid side by side, passes it through
 * PersistController and opens Gameplay.
 */
using System.Linq;
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class LevelTests : PlayTest
{
    /// <summary>
    /// Uses exact float equality on local x. Single throws if no tile, or more than one, of type T
    /// sits at that x.
    /// </summary>
    static T Tile<T>(float x) where T : Component => Object.FindObjectsOfType<T>().Single(t => t.transform.localPosition.x == x);

    [Fact]
    public void TheLightMissionPlaysThroughItsBlocksToTheEndPopupAndBackToStory()
    {
        BootHome();
        PlayLightMission();
        Assert.Equal("Mos Eisley: Light Side", GameplayController.Instance.currentGame.title);
        // The start position is checked to one decimal place: (79, 80).
        Assert.Equal(79f, At.x, 1);
        Assert.Equal(80f, At.y, 1);
        Assert.Equal("0/9", Object.FindObjectOfType<UICoinCounter>().uiText.text);

        // The story block beside the start: the talk key shows its text. A health crate and the checkpoint follow.
        Press(KeyCode.Space);
        Assert.Equal("Find the flag at the end of the next room.", OverlayController.Instance.storyPanel.uiText.text);
        WalkTo(90f);
        // The health crate at x 84 reads state 1 once the hero has walked past it.
        Assert.Equal(1, Tile<PowerupHealthTile>(84f).GetState());
        Assert.Equal(new Vector2(89f, 80f), GameplayController.Instance.lastCheckpoint);

        // Pink blocks: a key and five bombs. Orange ones: the hero's attack breaks one, a bomb blows up the next.
        WalkTo(107f);
        // Items is a tuple of key and bomb counts.
        Assert.Equal((1, 5), (Hero.inventory.Items.Keys, Hero.inventory.Items.Bombs));
        Press(KeyCode.JoystickButton18);
        // A single attack tap puts the orange tile at x 108 in state 1.
        Assert.Equal(1, Tile<DestructibleTile>(108f).GetState());
        WalkTo(109f);
        Press(KeyCode.Z);
        // Two and a half seconds are allowed for the thrown bomb to go off.
        Player.Run(2.5f);
        Assert.Equal(1, Tile<ExplosiveTile>(110f).GetState());

        // A jump onto the air jet launches the hero past its jump height (3); the door in the wall opens with the key.
        WalkTo(111f);
        Keyboard.Press(KeyCode.RightArrow);
        Press(KeyCode.JoystickButton16);
        // From y 80, a jump height of 3 reaches about 83. Rising above 84.5 within 1.5 seconds
        // therefore shows the air jet's lift.
        Assert.True(Player.RunUntil(() => At.y > 84.5f, 1.5f));
        Keyboard.Release(KeyCode.RightArrow);
        WalkTo(117f);
        // The key is spent and the door at x 115 reads state 1.
        Assert.Equal((0, 1), (Hero.inventory.Items.Keys, Tile<KeyedDoorTile>(115f).GetState()));

        // The hero sinks into the pool and swims out with a stroke; the coins beyond it, the hazard in the floor, the end flag.
        WalkTo(122f);
        // Below 79.5 the hero is under the floor's top, in the pool.
        Assert.True(At.y < 79.5f);
        Keyboard.Press(KeyCode.RightArrow);
        Press(KeyCode.JoystickButton16);
        // A stroke with right held carries the hero past x 124 within two seconds.
        Assert.True(Player.RunUntil(() => At.x > 124f, 2));
        Keyboard.Release(KeyCode.RightArrow);
        WalkTo(125.5f);
        Assert.Equal("2/9", Object.FindObjectOfType<UICoinCounter>().uiText.text);
        // The hazard has taken health down to 4 by this point.
        Assert.Equal(4, Hero.swapController.playerMovement.health);
        WalkTo(128f);
        var end = Object.FindObjectOfType<UIPopupEndGame>();
        Assert.NotNull(end);
        Player.Run(1f);
        // One second after the popup appears, the time scale is 0.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("2", end.coinStats.text);
        var unlocks = new Unlocks();
        // Completion is read back from the unlocks string stored in prefs.
        unlocks.Load(PrefsManager.Instance.unlocks);
        Game game = GameplayController.Instance.currentGame;
        Assert.True(unlocks.IsComplete(AssetManager.GetMission(game.locale, game.heroChoice)));

        Click("BackButton");
        Assert.True(Player.RunUntil(() => Active == "Story", 3));
        Player.Run(1f);
        // After one second on Story, the light-side completion text reads 22%.
        Assert.Equal("22% Complete", Object.FindObjectOfType<PlanetScrollController>().lSCompletionText.text);
    }

    // Home, with every planet and hero unlocked as a board capture unlocks them.
    static void BootHomeAllUnlocked()
    {
        BootHome();
        var unlocks = new Unlocks();
        // Unlocks are written to prefs after the boot, so the Story screen can open every planet
        // and hero.
        unlocks.UnlockAll();
        PrefsManager.Instance.unlocks = unlocks.Save();
    }

    [Fact]
    public void TheQuitMissionsHeroDoesNotTakeTheNextMissionsCheckpoint()
    {
        BootHomeAllUnlocked();
        PlayLightMission();
        WalkTo(90f);
        Click("PauseButton");
        Click("QuitButton");
        Assert.True(Player.RunUntil(() => Active == "Story", 3));
        Player.Run(1f);
        Click("DetentionBlock");
        Click("DarkPlayButton");
        // The wait is for the dark mission's game id specifically, not for any gameplay scene.
        Assert.True(Player.RunUntil(() => Active == "Gameplay" && GameplayController.Instance.currentGame.id == 1495126540, 5));
        Player.Run(1f);
        // The checkpoint crossed in the quit mission leaves the new mission's current checkpoint
        // at zero.
        Assert.Equal(Vector2.zero, PrefsManager.Instance.currentCheckpoint);
    }

    [Fact]
    public void AMissionQuitInTheEnemysRangeEndsSoNothingOfItRunsOnUnderStory()
    {
        BootHomeAllUnlocked();
        Keyboard.Joystick("Microsoft Xbox One Wired Controller");
        Open("Story");
        Click("DetentionBlock");
        Click("DarkPlayButton");
        Assert.True(Player.RunUntil(() => Active == "Gameplay" && GameplayController.Instance.player != null, 5));
        Player.Run(1f);
        WalkTo(93f);
        Click("PauseButton");
        Click("QuitButton");
        Assert.True(Player.RunUntil(() => Active == "Story", 3));
        // Watches for a log line containing StoryMissionDeath. RunUntil must time out after 20
        // seconds with neither that line nor a pause menu. The handler is removed in the finally
        // block.
        bool died = false;
        Application.LogCallback log = (message, stack, type) => died |= message.Contains("StoryMissionDeath");
        Application.logMessageReceived += log;
        try
        {
            Assert.False(Player.RunUntil(() => died || OverlayController.Instance.pauseMenu != null, 20));
        }
        finally { Application.logMessageReceived -= log; }

        Click("LightPlayButton");
        Assert.True(Player.RunUntil(() => Active == "Gameplay" && GameplayController.Instance.player != null, 5));
        Player.Run(1f);
        float start = At.x;
        WalkTo(start + 3f);
        // A precision of 0 rounds both values to whole units, so the hero only has to end up
        // roughly three units on.
        Assert.Equal(start + 3f, At.x, 0);
    }

    // A built game of rooms side by side from Level.DefaultLocation, each with its blocks' configs, played with a pad.
    static void PlayRooms(params (byte[] blocks, ConfigData[] configs)[] rooms)
    {
        BootHome();
        Keyboard.Joystick("Microsoft Xbox One Wired Controller");
        var game = new Game(false);
        game.SetLocale(Locale.TatooineA, false);
        game.SetTitle("Built", false);
        for (int i = 0; i < rooms.Length; i++)
        {
            // Room i is placed i columns to the right of Level.DefaultLocation, on the same row.
            var room = new Level(new GridLocation(Level.DefaultLocation.c + i, Level.DefaultLocation.r), rooms[i].blocks);
            // Each config is stored under its own location; a later config at the same cell
            // replaces an earlier one.
            foreach (ConfigData config in rooms[i].configs) room.configData[config.location] = config;
            game.SetLevelAtLocation(room.location, room, false);
        }
        PersistController.Instance.SetGame(game);
        Open("Gameplay");
    }

    [Fact]
    public void AStoryBlockStaysInTalkRangeWhenOneBehindTheHeroStreamsOut()
    {
        // The assertions place column 2 of the first room at x 80 and column 8 of the second at x
        // 99. That is 19 apart: 13 columns per room plus 6.
        PlayRooms((Room("..W..........", "GGGGGGGGGGGGG"), new ConfigData[] { new WhiteData(new GridLocation(2, 1), StoryBehavior.None, "Behind") }),
            (Room("........W....", "GGGGGGGGGGGGG"), new ConfigData[] { new WhiteData(new GridLocation(8, 1), StoryBehavior.None, "Ahead") }));
        WalkTo(99f);
        Player.Run(1f);
        // After walking to x 99, the first room's story tile at x 80 is no longer spawned.
        Assert.DoesNotContain(Object.FindObjectsOfType<StoryTile>(), t => t.spawned && t.transform.localPosition.x == 80f);
        // Only the tile at x 99 remains in talk range.
        Assert.Equal(new[] { 99f }, StoryTile.StoryTilesInRange.Select(t => t.transform.localPosition.x));
    }

    [Fact]
    public void ALeftAirJetBlowsAThrownDetonatorBack()
    {
        // With four strings, the O in the top one is row 3, column 7, which matches the air jet
        // config's location.
        PlayRooms((Room(".......O.....", ".............", ".............", "GGGGGGGGGGGGG"),
            new ConfigData[] { new OrangeData(new GridLocation(7, 3), ActionBlock.AirJet, new AirJet(Direction.Left)) }));
        Hero.inventory.AddBombs(1);
        Press(KeyCode.Z);
        ThermalDetonator bomb = Object.FindObjectsOfType<ThermalDetonator>().Single(b => b.spawned);
        // The spawned bomb must end up left of the hero within one second.
        Assert.True(Player.RunUntil(() => bomb.transform.localPosition.x < At.x, 1), "the bomb at " + bomb.transform.localPosition);
    }

    [Fact]
    public void ABombsShakeMovesTheCameraNoFurtherThanItsMagnitudeFromTheHero()
    {
        PlayStory(1495125859);
        Hero.inventory.AddBombs(1);
        Press(KeyCode.Z);
        Transform camera = GameplayController.Instance.gameplayCamera.transform;
        float furthest = 0f;
        Player.RunUntil(() =>
        {
            // The camera's distance from the hero less cameraOffset, that is, its distance from
            // the follow point without shake.
            furthest = Mathf.Max(furthest, (camera.position - Hero.transform.position + GameDepsController.Instance.smoothFollow.cameraOffset).magnitude);
            // Returning false makes RunUntil sample every frame for the full four seconds; its
            // result is ignored.
            return false;
        }, 4);
        // The largest distance seen must not exceed the shake magnitude set on the camera's
        // PerlinShake.
        Assert.InRange(furthest, 0f, camera.GetComponent<PerlinShake>().magnitude);
    }

    // Runs right until x, lets go, and gives how far the hero goes on in a second, and whether it was on ice.
    static (float slid, bool onIce) SlideAfterRunningTo(float x)
    {
        Keyboard.Press(KeyCode.RightArrow);
        // Right is held until the hero passes x, with three seconds allowed.
        Assert.True(Player.RunUntil(() => At.x > x, 3));
        Keyboard.Release(KeyCode.RightArrow);
        (float letGo, bool onIce) = (At.x, Hero.swapController.playerMovement.onIce);
        Player.Run(1f);
        // The slide is measured from the release point over one second with no input.
        return (At.x - letGo, onIce);
    }

    [Fact]
    public void OnEchoBasesIceTheHeroSlidesFurtherAfterLettingGo()
    {
        PlayStory(1499718437);
        var ground = SlideAfterRunningTo(84f);
        WalkTo(89f);
        var ice = SlideAfterRunningTo(91f);
        Assert.Equal((false, true), (ground.onIce, ice.onIce));
        // Ice must more than double the ground slide. For example, 0.5 units on ground needs over
        // 1.0 on ice.
        Assert.True(ice.slid > 2 * ground.slid, ice.slid + " on ice, " + ground.slid + " on ground");
    }
}
