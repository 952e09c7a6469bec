/*
 * Runs the StarCade arcade and the builder's publish flow against a server, after first setting up
 * accounts and published games over HTTP. Call is the one HTTP path: it reads GAME_SERVER_URL,
 * signs as an account with the shared Password and fails the test on any non-success reply. SignIn
 * puts a registered user into the game's static credentials, user state and prefs without going
 * through the popups. GoToArcade and Details bring up a game's menu through simulated taps, and
 * the tests then check the menu's texts, the files the game writes and what the server holds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using GarvaRio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ArcadeTests : OnlineTest
{
    static readonly HttpClient Http = new HttpClient();

    // A call to the stand-in as the account (its name and password) when one is given; the reply's text.
    static string Call(HttpMethod method, string route, string body = null, User account = null)
    {
        // The URL is read from the environment on each call, so Call follows any change a test
        // makes to GAME_SERVER_URL.
        var request = new HttpRequestMessage(method, Environment.GetEnvironmentVariable("GAME_SERVER_URL") + route);
        if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
        if (account != null) request.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(account.userName + ":" + Password)));
        HttpResponseMessage reply = Http.Send(request);
        string text = reply.Content.ReadAsStringAsync().Result;
        // The route and the reply text form the failure message.
        Assert.True(reply.IsSuccessStatusCode, route + ": " + text);
        return text;
    }

    /// <summary>
    /// Every account registered here shares this password, so Call can sign as any User by its name
    /// alone.
    /// </summary>
    const string Password = "secret-1";

    /// <summary>
    /// Returns the user as the server sends it back, including the _id that the tests compare with
    /// a published game's ownerId.
    /// </summary>
    internal static User Register(string name) =>
        JsonUtility.FromJson<User>(Call(HttpMethod.Post, "v2/users", JsonUtility.ToJson(new User { userName = name, userPass = Password, userEmail = name + "@example.com" })));

    // Signed in as a login leaves it: the credentials, the current user and the prefs.
    static void SignIn(User user)
    {
        (ServerInterface.AuthKey, ServerInterface.AuthSecret) = (user.userName, Password);
        // The same user object is set on both managers.
        UserStateManager.Instance.currentUser = PrefsManager.Instance.currentUser = user;
        PrefsManager.Instance.isLoggedIn = true;
    }

    // A one-room game (a purple block over a blue floor) published on the stand-in by the account, as the server has it.
    internal static Game Publish(User account, string title)
    {
        var game = new Game(new Level(Level.DefaultLocation, Room("P............", "BBBBBBBBBBBBB")), false);
        game.SetLocale(Locale.HothA, false);
        game.SetTitle(title, false);
        game.published = true;
        // The returned Game is the server's copy, carrying the _id that later calls use.
        return JsonUtility.FromJson<Game>(Call(HttpMethod.Post, "v2/games", game.ToJSON(), account));
    }


    static Game OnServer(string id) => JsonUtility.FromJson<Game>(Call(HttpMethod.Get, "v2/games/" + id));

    // The titles that a list's cells show, in order.
    static string[] Titles<T>() where T : ArcadeLibrary => Cells<T>().Select(c => c.uiTextTitle.text).ToArray();

    /// <summary>
    /// Only cells whose infoContainer is at full scale count, so cells hidden at scale zero are
    /// left out.
    /// </summary>
    static UILibraryItem[] Cells<T>() where T : ArcadeLibrary =>
        UnityEngine.Object.FindObjectOfType<T>().GetComponentsInChildren<UILibraryItem>().Where(c => c.infoContainer.localScale == Vector3.one).ToArray();

    internal static UILibraryGameMenu Menu => UnityEngine.Object.FindObjectOfType<UILibraryGameMenu>();

    // Home, the hero walked into the menu zone, then the menu's Arcade button.
    internal static void GoToArcade()
    {
        BootHome();
        WalkToMenu();
        Click("Arcade");
        // Allows up to 3 s for the StarCade scene, then 1 s for its lists to fill.
        Assert.True(Player.RunUntil(() => Active == "StarCade", 3));
        Player.Run(1f);
    }

    // A game's cell in the newest list, then its details as the server sends them.
    internal static UILibraryGameMenu Details(string title)
    {
        // Waits for the title to be listed, taps its cell, waits for a menu holding a game, then
        // runs 1 s so the menu's fields are filled.
        Assert.True(Until(() => Titles<NewestGamesLibrary>().Contains(title)));
        Assert.True(Pointer.Click(Cells<NewestGamesLibrary>().First(c => c.uiTextTitle.text == title).gameObject));
        Assert.True(Until(() => Menu != null && Menu.game != null));
        Player.Run(1f);
        return Menu;
    }

    [Fact]
    public void TheArcadeListsAnotherAccountsGamesNewestAndMostPlayedShowsOnesDetailsAndPlaysItCounted()
    {
        User other = Register("Builder");
        Game hoth = Publish(other, "Hoth Run");
        Game endor = Publish(other, "Endor Dash");
        // Two plays of Hoth Run before the arcade opens, so the popular list ranks it first and
        // its menu shows 2 plays.
        Call(HttpMethod.Get, "v2/playGame/" + hoth._id);
        Call(HttpMethod.Get, "v2/playGame/" + hoth._id);

        GoToArcade();
        // Both lists must hold both games before their order is compared.
        Assert.True(Until(() => Titles<PopularGamesLibrary>().Length == 2 && Titles<NewestGamesLibrary>().Length == 2));
        // Newest first: Endor Dash was published after Hoth Run.
        Assert.Equal(new[] { "Endor Dash", "Hoth Run" }, Titles<NewestGamesLibrary>());
        Assert.Equal(new[] { "Hoth Run", "Endor Dash" }, Titles<PopularGamesLibrary>());

        UILibraryGameMenu menu = Details("Hoth Run");
        Assert.Equal(("Hoth Run", "Builder", "1 rooms", "2 plays"), (menu.gameTitle.text, menu.builderName.text, menu.roomCount.text, menu.playCount.text));
        Assert.Equal(Vector3.zero, menu.downloadButton.transform.localScale); // not one's own
        Click("PlayGameButton");
        Assert.True(Player.RunUntil(() => Active == "Gameplay" && GameplayController.Instance.player != null, 5));
        Assert.Equal("Hoth Run", GameplayController.Instance.currentGame.title);
        // Playing from the menu adds a third play on the server, while Endor Dash stays at zero.
        Assert.True(Until(() => OnServer(hoth._id).plays == 3));
        Assert.Equal(0, OnServer(endor._id).plays);
    }

    [Fact]
    public void OnesOwnGameIsDownloadedIntoTheBuildersLibraryAndEditNowLeavesNoPopup()
    {
        User me = Register("Maker");
        Game mine = Publish(me, "My Arcade Game");
        GoToArcade();
        SignIn(me);

        Details("My Arcade Game");
        Click("DownloadButton");
        // The download counts as done once the game's file exists under the project path, in a
        // folder named by the game's local id.
        Assert.True(Until(() => File.Exists(Game.MyProjectPath() + "/" + mine.id + "/" + Game.Filename)));
        Player.Run(0.5f);
        Assert.Equal("Success!\nEdit now", Menu.downloadButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        // The same button, now reading "Edit now", opens the builder.
        Click("DownloadButton");
        Assert.True(Player.RunUntil(() => Active == "GameBuilder", 3));
        Player.Run(1f);
        Assert.Null(Menu);
        Click("MyGamesButton");
        // The downloaded game is listed by its title in My Games.
        Assert.NotNull(GameObject.Find("My Arcade Game"));
    }

    [Fact]
    public void AGameIsReportedAndFavourited()
    {
        Game game = Publish(Register("Builder"), "Hoth Run");
        User me = Register("Player");
        GoToArcade();
        SignIn(me);

        Details("Hoth Run");
        Click("FavoriteButton");
        Assert.True(Until(() => Menu.addToFavoritesButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().text == "Favorited!"));
        // The like is stored on the server as exactly this game's _id.
        Assert.Equal(new[] { game._id }, JsonUtility.FromJson<User>(Call(HttpMethod.Get, "v2/login", null, me)).likes);

        Click("ReportFlagButton");
        Click("ReportComments");
        Assert.True(Keyboard.Type("lag & no end"));
        Click("BrokenToggle");
        Click("ReportGameButton");
        Assert.True(Until(() => Menu == null));
        // Exactly one report file must exist in the server's reports folder, and it is read as
        // JSON.
        JsonNode report = JsonNode.Parse(File.ReadAllText(Directory.GetFiles(ServerFolder + "/reports").Single()));
        Assert.Equal(("Broken", "lag & no end", game._id), ((string)report["reason"], (string)report["comments"], (string)report["game"]));
    }

    [Fact]
    public void TheAdminsNoteShowsOnOnesOwnGame()
    {
        User me = Register("Maker");
        Game mine = Publish(me, "My Arcade Game");
        // The admin note is posted on the game's server _id before the arcade opens.
        Call(HttpMethod.Post, "admin/games/" + mine._id + "/note", "Please add an end flag.");
        GoToArcade();
        SignIn(me);

        UILibraryGameMenu menu = Details("My Arcade Game");
        // A scale of one means the feedback button is shown.
        Assert.Equal(1f, menu.adminFeedbackButton.transform.localScale.x);
        Click("AdminFeedbackButton");
        Assert.Equal("Please add an end flag.", menu.adminFeedback.text);
    }

    [Fact]
    public void TheBuilderPublishesAGameAndRepublishesItAfterAnEdit()
    {
        BootHome();
        User me = Register("Maker");
        SignIn(me);
        var game = new Game();
        game.SetLocale(Locale.HothA);
        game.SetTitle("Built Game");
        game.SetLevelAtLocation(Level.DefaultLocation, new Level(Level.DefaultLocation, Room("P............", "BBBBBBBBBBBBB")));
        Open("GameBuilder");
        Click("MyGamesButton");

        Click("Built Game");
        Click("PublishGameButton");
        Click("PublishAfterWarningButton");
        Assert.True(Until(() => Menu == null));
        // The local copy is marked as published once the popup closes.
        Game saved = Game.GetGameById(game.id);
        Assert.True(saved.published);
        Game published = OnServer(saved._id);
        Assert.Equal(("Built Game", me._id, (byte)BlockColor.Purple), (published.title, published.ownerId, published.levelValues[0].wireframe[13]));

        // The purple block erased on the map, then published again: the server's copy is replaced.
        Click("Built Game");
        // The button reads Republish for a game that is already published.
        Assert.Equal("Republish", Menu.publishAfterWarningButton.buttonText.text);
        Click("EditGameButton");
        Player.Run(1f);
        Click("BlankColor");
        // The fractions 0.5/13 and 1.5/13 are the centres of the first column and the second row
        // of a 13-by-13 grid, which is index 13 when rows of 13 are laid end to end.
        Assert.True(Pointer.Click(GameObject.Find("RoomInput"), new Vector2(0.5f / 13f, 1.5f / 13f)));
        Player.Run(1.5f);
        Click("BackButton");
        Click("Built Game");
        Click("PublishGameButton");
        Click("PublishAfterWarningButton");
        Assert.True(Until(() => Menu == null));
        // Republishing keeps the same server _id.
        Assert.Equal(saved._id, Game.GetGameById(game.id)._id);
        Assert.Equal((byte)BlockColor.Blank, OnServer(saved._id).levelValues[0].wireframe[13]);
        // Only one game is in the newest list, so the republish replaced the server's copy rather
        // than adding another.
        Assert.Single(JsonNode.Parse(Call(HttpMethod.Get, "v2/games/newest")).AsArray());
    }

    [Fact]
    public void PublishIsRefusedForAGameWithoutRoomsAndThePopupCanStillBeClosed()
    {
        BootHome();
        SignIn(Register("Maker"));
        var game = new Game();
        game.SetLocale(Locale.HothA);
        game.SetTitle("Empty Game");
        Open("GameBuilder");
        Click("MyGamesButton");

        Click("Empty Game");
        Click("PublishGameButton");
        Click("PublishAfterWarningButton");
        Player.Run(1f);
        // A game with no level gets "No Rooms" on the publish button, and nothing reaches the
        // server's newest list.
        Assert.Equal("No Rooms", Menu.publishAfterWarningButton.buttonText.text);
        Assert.Equal("[]", Call(HttpMethod.Get, "v2/games/newest"));
        // The dismiss button stays usable after the refused publish.
        Assert.True(DismissButton.Instance.interactable);
        Assert.True(Pointer.Click(DismissButton.Instance.gameObject));
        Assert.True(Player.RunUntil(() => Menu == null, 2));
    }

    [Fact]
    public void WithTheServerStoppedTheArcadeButtonSaysNoWiFi()
    {
        // With the server disposed before boot, the Arcade button shows "No WiFi" and the click
        // leaves HomeMiniGame as the active scene.
        Server.Dispose();
        BootHome();
        WalkToMenu();
        Click("Arcade");
        Assert.Equal("No WiFi", GameObject.Find("Arcade").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("HomeMiniGame", Active);
    }
}
