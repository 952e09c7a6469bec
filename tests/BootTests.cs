/*
 * These tests check startup, saved settings, the bundled tuning sheet, a sheet fetch that times
 * out, and the word filter. Each test reaches the game through static members: the InitComplete
 * flags, the Instance singletons, the static OnResponse event and the GAME_SHEET_URL environment
 * variable. A value one test leaves there is still there for the next one. So a test resets or
 * unhooks what it changes, in a fixed order, before it asserts. Player.Run, RunUntil and Reset
 * advance or restart the game loop.
 */
using System.IO;
using System.Linq;
using GarvaRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class BootTests : GameDataTest
{
    /// <summary>
    /// Active reads the scene name again on each call, so the RunUntil predicates see each scene
    /// change as frames advance.
    /// </summary>
    static string Active => SceneManager.GetActiveScene().name;

    [Fact]
    public void PreloadLoadsTheContentAndTheSplashGoesHomeOnATap()
    {
        // A boot earlier in this process would leave these set.
        AssetManager.InitComplete = PersistController.InitComplete = SoundManager.InitComplete = false;
        Scenes.RegisterAll();
        SceneManager.LoadScene(Scenes.First);
        // The loop gets up to 5 seconds to get from the first scene to Home, which is long enough
        // for every preload step to finish.
        Assert.True(Player.RunUntil(() => Active == "Home", 5));
        Assert.True(AssetManager.InitComplete);
        foreach (var locale in new[] { Locale.TatooineA, Locale.TatooineB, Locale.HothA, Locale.EndorA, Locale.DeathStarA })
        {
            // Each listed locale's theme is looked up by the locale's integer value, and each must
            // have a crate and a door that is an Animation with exactly two boards.
            var theme = AssetManager.GameThemes.lookup[(int)locale];
            Assert.NotNull(theme.crate);
            Assert.Equal(2, ((Animation)theme.door).boards.Count);
        }
        Assert.All(AssetManager.StoryGames, g => Assert.True(g.isStoryGame));
        Assert.Equal(10, AssetManager.StoryGameLookup.Count);
        Assert.True(AssetManager.HomeGame.isHomeMiniGame);
        Assert.Equal(26, AssetManager.Instance.lookupEnemyAnimationControllers.Count);
        // This is the same -24 gravity that the bundled sheet gives this hero below, read here
        // through AllCharacterAttributes.Load.
        Assert.Equal(-24f, AllCharacterAttributes.Load().movement[(int)CharacterOption.Boba].gravity);

        // Home stays active for a full second without input; only the tap on the splash background
        // moves on, and it must do so within half a second.
        Player.Run(1f);
        Assert.Equal("Home", Active);
        Assert.True(Pointer.Click(Object.FindObjectOfType<SplashScreenManager>().bg.gameObject));
        Assert.True(Player.RunUntil(() => Active == "HomeMiniGame", 0.5f));

        SceneManager.LoadScene("CrashRecovery");
        Assert.True(Player.RunUntil(() => Active == "Home", 3));
        // After this second boot through CrashRecovery, exactly one PersistController exists, so
        // the boot does not create a duplicate.
        Assert.Single(Object.FindObjectsOfType<PersistController>());
        // The check uses UnityEngine.Object's != operator, which also treats a destroyed object as
        // null.
        Assert.All(new Object[] { UserStateManager.Instance, SceneController.Instance, ClashCanvas.Instance, OverlayController.Instance, PopupMaster.Instance, HeaderBar.Instance }, o => Assert.True(o != null));
    }

    [Fact]
    public void SettingsAndSignedInUserOutliveARestart()
    {
        PrefsManager.Instance.musicVolume = 0.25f;
        PrefsManager.Instance.lastPlanetPlayed = 3;
        PrefsManager.Instance.unlocks = "{\"UnlockedLocales\":[2,4]}";
        PrefsManager.Instance.currentUser = new User { _id = "u1", userName = "Rey" };
        PrefsManager.Instance.isLoggedIn = true;
        // The file already exists right after the setters run, with no explicit save call, so
        // these writes reach disk on their own.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));

        Player.Reset();
        // sfxVolume is never set here, so 1 is its default when read back after the reset.
        Assert.Equal((0.25f, 1f, 3), (PrefsManager.Instance.musicVolume, PrefsManager.Instance.sfxVolume, PrefsManager.Instance.lastPlanetPlayed));
        Assert.Equal("{\"UnlockedLocales\":[2,4]}", PrefsManager.Instance.unlocks);
        // A game id with nothing stored gives a zero checkpoint and a null inventory.
        Assert.Equal(Vector2.zero, PrefsManager.GetGameCheckpoint(1495125859));
        Assert.Null(PrefsManager.GetGameInventory(1495125859));
        // A new UserStateManager on a fresh object must restore the signed-in user from the saved
        // prefs alone.
        var users = new GameObject("Persistent").AddComponent<UserStateManager>();
        Assert.True(users.HasActiveUser());
        Assert.Equal("Rey", users.currentUser.userName);

        // Logout followed by a reset leaves isLoggedIn false and currentUser null, so logout
        // clears the saved user as well as the live one.
        users.Logout();
        Player.Reset();
        Assert.False(PrefsManager.Instance.isLoggedIn);
        Assert.Null(PrefsManager.Instance.currentUser);
    }

    [Fact]
    public void BundledTuningSheetGivesEachHeroItsRow()
    {
        var sheet = GoogleSheetsConnector.Instance.LoadFromSavedSheet(Resources.Load<TextAsset>("character-sheet").text);
        // The sheet has one row per character, indexed by the CharacterOption value.
        Assert.Equal(CharacterUtilities.NumCharacters, sheet.movementAttributes.Length);
        var boba = sheet.movementAttributes[(int)CharacterOption.Boba];
        Assert.Equal((-24f, 7f, true), (boba.gravity, boba.runSpeed, boba.doubleJump));
        // Launch times come from the height and gravity: sqrt(4 / 48).
        Assert.Equal(Mathf.Sqrt(4f / 48f), boba.launchDuration, 4);
        Assert.Equal(-2f, sheet.waterMovementAttributes[(int)CharacterOption.Leia].sinkingVelocity);
        Assert.Equal((6, 2), (sheet.otherCharacterAttributes[(int)CharacterOption.Chewie].health, sheet.otherCharacterAttributes[(int)CharacterOption.Chewie].damage));
        Assert.Equal(62f, sheet.cameraAttributes[(int)CharacterOption.Vader].FOV);

        // The header names each column by a dotted path; rows end in CRLF; the trailing newline
        // adds no third row. Row A lands at index 0 and row B at index 1, whatever the column
        // order.
        var two = GoogleSheetsConnector.Instance.LoadFromSavedSheet("hero,camera.offsetY,movement.jumpHeight\r\nA,1.5,2\r\nB,-0.5,3.25\r\n");
        Assert.Equal(new[] { 2f, 3.25f }, two.movementAttributes.Select(m => m.jumpHeight));
        Assert.Equal(-0.5f, two.cameraAttributes[1].offsetY);
    }

    [Fact]
    public void ASheetFetchThatTimesOutAnswersOnlyWithTheTimeout()
    {
        // A sheet service that takes the connection and never answers.
        var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        silent.Start();
        System.Environment.SetEnvironmentVariable("GAME_SHEET_URL", "http://" + silent.LocalEndpoint + "/");
        var responses = new System.Collections.Generic.List<string>();
        // The delegate is kept in a local so the finally block removes the same instance.
        // OnResponse is static, so a handler left attached would record responses from later
        // tests.
        System.Action<string> add = responses.Add;
        CloudConnectorCore.OnResponse += add;
        try
        {
            GoogleSheetsConnector.Instance.GetCharacterAttributes();
            // After 31 seconds of play the list must hold exactly one entry, TIME_OUT, and no
            // second response.
            Player.Run(31f);
            Assert.Equal(new[] { "TIME_OUT" }, responses);
        }
        finally
        {
            CloudConnectorCore.OnResponse -= add;
            silent.Stop();
        }
    }

    [Fact]
    public void BadWordFilterMatchesWholeWordsInAnyCase()
    {
        // The filter's word lists are loaded before any check runs.
        Crosstales.BWF.BWFManager.Load(Crosstales.BWF.Model.ManagerMask.All);
        Assert.True(Profanity.NaughtyString("Well DAMN it"));
        // Words that only contain a listed word, such as assassin or class, do not match.
        Assert.False(Profanity.NaughtyString("the assassin passed class"));
        // Masking swaps each letter of a matched word for an asterisk and keeps its length: Crap
        // gives 4 asterisks and bastard gives 7. Straight double quotes come back as the curly
        // mark shown.
        Assert.Equal("a **** and a ******* “hi“", Profanity.SanitizeString("a Crap and a bastard \"hi\""));
        Assert.Equal("scrapbook", Profanity.SanitizeString("scrapbook"));
    }
}
