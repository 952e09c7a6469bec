/*
 * Builds games in code, saves them into the per-test data folder and reads them back. It checks
 * that titles, start positions, room blocks, decorations, backgrounds and block configs survive
 * the round trip, and that decorations resolve to the theme's own objects. The second test follows
 * a side change through the decorations and through JSON, including a room whose stored enemy id
 * the theme does not know. Rooms come from the base class's letter-grid helper: the top string is
 * the highest row, so in GridLocation(c, r) the row r counts up from the floor at row 0.
 */
using System.IO;
using System.Linq;
using GarvaRio;
using Xunit;

public class DataModelTests : GameDataTest
{
    [Fact]
    public void NewGameIsSavedListedLoadedAndDeleted()
    {
        var theme = ThemeOf(Locale.HothA);
        var game = new Game();
        // The game's side is not set by these calls; SetGameSide derives it from the hero on the
        // next line.
        game.SetLocale(Locale.HothA, false).SetHero(CharacterOption.Han, false).SetTitle("Cave Run", false);
        game.SetGameSide(CharacterOption.Han);
        var room = new GridLocation(6, 6);
        // In the middle string, W sits at column 1, O at column 3 and K at column 4, all on row 1.
        // These match the three config locations below. The last G, at column 12, is the cell that
        // gets the decal.
        var level = new Level(Room(
            "...Y.........",
            ".W.OK.......G",
            "GGGGGGGGGGGGG"));
        game.SetLevelAtLocation(room, level, false);
        // Auto skins are applied after the level is in the game, using the side that SetGameSide
        // chose.
        level.SetAutoSkin(theme.GetAutoSkinsForSide(game.side));
        level.SetDecoAtLocation(new GridLocation(12, 1), theme.GetDecalsForSide(game.side)[(int)BlockColor.Green][4300]);
        level.SetBackground(theme.roomBackgrounds[1]);
        level.SetConfigAtLocation(new GridLocation(1, 1), new WhiteData(new GridLocation(1, 1), StoryBehavior.Checkpoint, "Halfway"));
        level.SetConfigAtLocation(new GridLocation(3, 1), new OrangeData(new GridLocation(3, 1), ActionBlock.AirJet, new AirJet(Direction.Left)));
        level.SetConfigAtLocation(new GridLocation(4, 1), new PinkData(new GridLocation(4, 1), PowerUp.Key));
        game.SetStartLocation(new WorldLocation(room, new GridLocation(6, 1)), false);
        Assert.True(game.Save());

        var dirs = Game.GetSavedDirectories();
        // Assert.Single fails unless the save made exactly one folder. Its meta file is parsed on
        // its own, without loading the game.
        var meta = new GameMeta(File.ReadAllText(Path.Combine(Assert.Single(dirs).FullName, GameMeta.Filename)));
        Assert.Equal((game.id, "Cave Run", Locale.HothA, CharacterOption.Han, 1), (meta.id, meta.title, meta.locale, meta.heroChoice, meta.levelCount));

        var loaded = Game.GetGameById(meta.id);
        Assert.Equal(("Cave Run", Project.Side.Light), (loaded.title, loaded.side));
        // The loaded start is compared against room (6,6), cell (6,1), the values passed to
        // SetStartLocation.
        Assert.True(loaded.heroStartPosition == new WorldLocation(new GridLocation(6, 6), new GridLocation(6, 1)));
        var loadedLevel = loaded.GetLevelAtLocation(new GridLocation(6, 6));
        Assert.Equal(level.wireframe, loadedLevel.wireframe);
        Assert.Equal(level.deco.Count, loadedLevel.deco.Count);
        foreach (var kvp in level.deco)
        {
            // Keys are rebuilt from c and r, so the lookup relies on GridLocation equality by
            // value. Assert.Same shows that loading maps the saved decorations back onto the
            // theme's own shared objects, not onto copies.
            Assert.Same(kvp.Value, loadedLevel.deco[new GridLocation(kvp.Key.c, kvp.Key.r)]);
        }
        Assert.Same(theme.roomBackgrounds[1], loadedLevel.levelBackground);
        var white = Assert.IsType<WhiteData>(loadedLevel.configData[new GridLocation(1, 1)]);
        Assert.Equal((StoryBehavior.Checkpoint, "Halfway"), (white.behavior, white.text));
        // The orange and pink configs are checked by the tile type they map to for their color and
        // locale, not by their fields.
        Assert.Equal(TileType.AirJetLeft, ConfigData.GetTileTypeForConfigData(loadedLevel.configData[new GridLocation(3, 1)], BlockColor.Orange, Locale.HothA));
        Assert.Equal(TileType.PowerupKey, ConfigData.GetTileTypeForConfigData(loadedLevel.configData[new GridLocation(4, 1)], BlockColor.Pink, Locale.HothA));

        loaded.Delete();
        // Delete removes the game's folder, so no saved directory remains.
        Assert.Empty(Game.GetSavedDirectories());
    }

    [Fact]
    public void SideChangeSwapsEnemiesAndCoinsForTheOtherSides()
    {
        var theme = ThemeOf(Locale.DeathStarA);
        var game = new Game(false);
        game.SetLocale(Locale.DeathStarA, false).SetHero(CharacterOption.Luke, false);
        game.SetGameSide(CharacterOption.Luke);
        var level = new Level(Room(
            "..Y..P.......",
            "GGGGGGGGGGGGG"));
        game.SetLevelAtLocation(new GridLocation(6, 6), level, false);
        level.SetAutoSkin(theme.GetAutoSkinsForSide(game.side));
        // Y at column 2 and P at column 5 of the top string give the coin and enemy cells on row
        // 1.
        var coin = new GridLocation(2, 1);
        var enemy = new GridLocation(5, 1);
        // Index 1 of the current side's enemy list yields a Stormtrooper, as the next assertion
        // checks.
        level.SetDecoAtLocation(enemy, theme.GetEnemiesForSide(game.side)[1]);
        Assert.Equal(EnemyOption.Stormtrooper, ((Enemy)level.deco[enemy]).enemyType);
        var lightCoin = level.deco[coin];

        game.SetHero(CharacterOption.Vader, false);
        // After the hero changes from Luke to Vader, SetGameSide returns true and replaces the
        // decorations of the same level object, which is read again below.
        Assert.True(game.SetGameSide(CharacterOption.Vader));

        Assert.NotSame(lightCoin, level.deco[coin]);
        // The coin cell now holds the dark side's auto-skin entry itself, not an equal copy.
        Assert.Same(theme.GetAutoSkinsForSide(Project.Side.Dark)[2][1], level.deco[coin]);
        Assert.Equal(EnemyOption.XWingPilot, ((Enemy)level.deco[enemy]).enemyType);

        // A round trip through ToJSON and the string constructor resolves both cells to the very
        // objects the side change put there.
        var reloaded = new Game(game.ToJSON()).GetLevelAtLocation(new GridLocation(6, 6));
        Assert.Same(level.deco[coin], reloaded.deco[coin]);
        Assert.Same(level.deco[enemy], reloaded.deco[enemy]);

        // An enemy whose id the theme lacks is dropped at load; a side change then passes its cell by.
        var json = Newtonsoft.Json.Linq.JObject.Parse(game.ToJSON());
        var room = json["levelValues"][0];
        // Decorations are stored as parallel projectKeys and projectValues arrays per room. The
        // enemy cell's index among the keys picks which value to overwrite.
        room["projectValues"][room["projectKeys"].ToList().FindIndex(k => (int)k["c"] == 5 && (int)k["r"] == 1)] = 999;
        var stray = new Game(json.ToString());
        stray.SetHero(CharacterOption.Luke, false);
        Assert.True(stray.SetGameSide(CharacterOption.Luke));
        // Even after the side change, the dropped enemy's cell stays absent.
        Assert.False(stray.GetLevelAtLocation(new GridLocation(6, 6)).deco.ContainsKey(enemy));
    }
}
