/*
 * Plays the light mission from the Story scene and checks the map popup, the pause menu's
 * checkpoint restart and the death screen. The first test collects coins and a key, then restarts
 * from the checkpoint. It checks that the hero's place, inventory and each tile's saved state
 * match the checkpoint rather than the moment of pausing. Time.timeScale is expected at 0 while a
 * popup is open and at 1 once it closes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class PauseTests : PlayTest
{
    [Fact]
    public void RestartAtTheCheckpointBringsBackItsPlaceAndCoinsAndTheMapComesAndGoes()
    {
        BootHome();
        PlayLightMission();
        // A double jump up onto the ledge of coins before the checkpoint.
        WalkTo(80.5f);
        Keyboard.Press(KeyCode.RightArrow);
        // Two short holds of the same pad button give the double jump, while the right arrow
        // pressed above stays down.
        Keyboard.Hold(KeyCode.JoystickButton16, 0.3f);
        Keyboard.Hold(KeyCode.JoystickButton16, 0.3f);
        Assert.True(Player.RunUntil(() => Hero.inventory.Items.Coins == 3, 3));
        WalkTo(90f);
        WalkTo(106f);
        Assert.Equal(1, Hero.inventory.Items.Keys);

        Click("MapButton");
        Assert.NotNull(Object.FindObjectOfType<UIPopupGameMap>());
        Assert.Equal(0f, Time.timeScale);
        Click("CloseMapButton");
        Assert.Null(Object.FindObjectOfType<UIPopupGameMap>());
        Assert.Equal(1f, Time.timeScale);

        Click("PauseButton");
        Assert.Equal(0f, Time.timeScale);
        Click("CheckpointButton");
        Player.Run(1f);
        Assert.Equal(89f, At.x, 1);
        Assert.Equal((3, 0), (Hero.inventory.Items.Coins, Hero.inventory.Items.Keys));
        // The map state saved at the checkpoint: its coins stay taken, the key taken after it is back.
        Assert.Equal(1, System.Array.Find(Object.FindObjectsOfType<CoinTile>(), c => c.transform.localPosition.x == 84f).GetState());
        WalkTo(104f);
        Assert.Equal(0, System.Array.Find(Object.FindObjectsOfType<PowerupKeyTile>(), k => k.transform.localPosition.x == 105f).GetState());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void FallingOffTheWorldShowsYouLoseWithoutResume()
    {
        BootHome();
        PlayLightMission();
        WalkTo(70f);
        Assert.True(Player.RunUntil(() => Hero.isDead, 3));
        UIPauseMenu menu = OverlayController.Instance.pauseMenu;
        Assert.Equal("YOU LOSE!", menu.titleRect.GetComponent<TextMeshProUGUI>().text);
        // The resume button is hidden by a zero scale rather than by being deactivated.
        Assert.Equal(Vector3.zero, menu.uiButtonResume.transform.localScale);
    }
}
