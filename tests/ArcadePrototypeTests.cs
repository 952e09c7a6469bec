/*
 * Exercises the prototype arcade scenes: the StarCade filter buttons, an older game-details popup
 * and a numbered scroll list. Publish creates an account and posts a one-room Hoth game with Vader
 * as its hero straight to the server, so the popup has a game to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using GarvaRio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ArcadePrototypeTests : OnlineTest
{
    // A one-room game of Vader's on Hoth, published on the stand-in by a new account.
    void Publish(string title)
    {
        var http = new HttpClient { BaseAddress = new Uri(Server.Url) };
        http.PostAsync("v2/users", new StringContent("{\"userName\":\"Builder\",\"userPass\":\"pw\",\"userEmail\":\"b@example.com\"}")).Result.EnsureSuccessStatusCode();
        var game = new Game(new Level(Level.DefaultLocation, Room("P............", "BBBBBBBBBBBBB")), false);
        game.SetLocale(Locale.HothA, false).SetTitle(title, false).SetHero(CharacterOption.Vader, false);
        game.published = true;
        // The Builder:pw credentials are set after the account exists and before the game is
        // posted, so the game is published as Builder, which the popup shows as its builder.
        http.DefaultRequestHeaders.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("Builder:pw")));
        http.PostAsync("v2/games", new StringContent(game.ToJSON())).Result.EnsureSuccessStatusCode();
    }

    [Fact]
    public void TheArcadesFilterButtonsLogTheQueryOfTheFiltersOn()
    {
        BootHome();
        Open("StarCade");
        var logged = new List<string>();
        Application.LogCallback log = (message, stack, type) => logged.Add(message);
        Application.logMessageReceived += log;
        try
        {
            Click("LukeFilter");
            Click("VaderFilter");
            Click("HothAFilter");
            Click("LukeFilter");
        }
        finally { Application.logMessageReceived -= log; }
        // Only the final two logged lines are compared, so messages from the earlier clicks and
        // from other logs do not matter.
        Assert.Equal(new[] { "filters conditions={\"heroChoice\":{\"$in\":[4]}}", "filters conditions={\"locale\":{\"$in\":[3]}}" }, logged.TakeLast(2));
    }

    [Fact]
    public void TheOlderDetailsPopupShowsTheNewestGameAndPlaysIt()
    {
        Publish("Hoth Run");
        BootHome();
        Open(ArcadePrototypeScenes.GameDetails);
        UIPopupIWallGameDetails Popup() => UnityEngine.Object.FindObjectOfType<UIPopupIWallGameDetails>();
        Assert.True(Until(() => Popup() != null));
        // One second lets the popup fill its fields before they are read.
        Player.Run(1f);
        UIPopupIWallGameDetails popup = Popup();
        Assert.Equal(("Hoth Run", "Builder", "1 rooms", "0 plays", "Vader", "HothA"),
            (popup.gameTitle.text, popup.builderName.text, popup.roomCount.text, popup.playCount.text, popup.hero.text, popup.locale.text));
        Assert.Equal(new Color(0.8588235f, 0.1764706f, 0.2431373f), popup.outline.color); // the dark side's
        Click("AddToFavoritesButton");
        Assert.Equal("Added to Favorites!", popup.addToFavoritesButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Click("ShareButton");
        Assert.Equal(Vector3.one, popup.shareGamePanel.transform.localScale);
        // The share panel has taken the overview's place (and its dismiss button's): the back key, the popup again, play.
        Press(KeyCode.Escape);
        Open(ArcadePrototypeScenes.GameDetails);
        Assert.True(Until(() => Popup() != null));
        Player.Run(1f);
        Click("PlayGameButton");
        // Allows up to 5 s for the Gameplay scene to become active with a spawned player.
        Assert.True(Player.RunUntil(() => Active == "Gameplay" && GameplayController.Instance.player != null, 5));
        Assert.Equal("Hoth Run", GameplayController.Instance.currentGame.title);
    }

    [Fact]
    public void TheNumberedScrollRecyclesATopRowToTheBottomPerRowScrolled()
    {
        BootHome();
        Open(ArcadePrototypeScenes.Scroll);
        // Takes the text of every fifth cell, at indexes 0, 5, 10 and so on, and joins them with
        // spaces.
        string Numbers() => string.Join(" ", GameObject.Find("Content").GetComponentsInChildren<ServerItem>().Where((c, i) => i % 5 == 0).Select(c => c.uiText.text));
        Assert.Equal("0 1 2 3 4", Numbers());
        // With inertia off, the content stops where the drag leaves it.
        GameObject.Find("ServerScroll").GetComponent<UnityEngine.UI.ScrollRect>().inertia = false;
        // A 260-pixel upward drag over half a second; afterwards the first number shown goes from
        // 0 to 3.
        Assert.True(Pointer.Drag(GameObject.Find("ServerScroll"), new Vector2(0f, 260f), 0.5f));
        Player.Run(0.5f);
        Assert.Equal("3 4 5 6 7", Numbers());
    }
}
