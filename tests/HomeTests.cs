using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class HomeTests : PlayTest
{
    [Fact]
    public void TheHeroLandsWalksIntoTheMenuZoneAndTheMenuGoesToStory()
    {
        BootHome();

        // The intro ends on its own event; the hero falls from its start (44, 32) onto the floor's top row (y 27).
        Assert.True(Hero.characterController.isGrounded);
        Assert.Equal((44f, 28f), ((float)System.Math.Round(At.x, 1), (float)System.Math.Round(At.y, 1)));
        Assert.Equal(0f, Object.FindObjectOfType<UIHomeMenu>().GetComponent<CanvasGroup>().alpha);

        WalkToMenu();
        Assert.Equal(1f, Object.FindObjectOfType<UIHomeMenu>().GetComponent<CanvasGroup>().alpha);
        Click("Story");
        Assert.True(Player.RunUntil(() => Active == "Story", 3));
    }

    [Fact]
    public void OfflineTheArcadeButtonSaysNoWiFiAndTheBuilderButtonGoesToTheBuilder()
    {
        BootHome();
        System.Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
        try
        {
            WalkToMenu();
            var label = GameObject.Find("Arcade").GetComponentInChildren<TMPro.TextMeshProUGUI>();
            Click("Arcade");
            Assert.Equal("No WiFi", label.text);
            Assert.Equal("HomeMiniGame", Active);
            // A second press while the message shows: the label still comes back.
            Click("Arcade");
            Player.Run(2f);
            Assert.Equal("Arcade", label.text);
            Click("Builder");
            Assert.True(Player.RunUntil(() => Active == "GameBuilder", 3));
        }
        finally { System.Environment.SetEnvironmentVariable("GAME_OFFLINE", null); }
    }
}
