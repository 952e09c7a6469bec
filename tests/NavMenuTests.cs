/*
 * Drives the home level's nav menu with clicks and keys, and checks what its Settings and Help
 * entries open. The first test saves a checkpoint before opening Settings, so the reset has
 * progress to clear. The slider values set there are read back from PrefsManager after
 * Player.Reset. The second test holds Escape across two frames and checks that the Help popup is
 * gone.
 */
using GarvaRio;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class NavMenuTests : PlayTest
{
    [Fact]
    public void SettingsKeepTheVolumesShowCreditsAndResetStoryProgressAndHelpClosesOnEscape()
    {
        BootHome();
        WalkToMenu();
        // This seeds story progress under the same id that GetGameCheckpoint reads below. Once the
        // reset clears it, that call returns Vector2.zero.
        PlayerPrefs.SetString("checkpoint_1495125859", JsonUtility.ToJson(new Vector2(89f, 80f)));
        Click("Circle");
        Assert.True(UINavMenu.Instance.isActive);
        Click("PersistentPrefab(Clone)/OverlayCanvas/NavMenu/Settings");
        var settings = Object.FindObjectOfType<UIPopupSettings>();
        Assert.NotNull(settings);
        Assert.False(UINavMenu.Instance.isActive);

        settings.musicSlider.value = 0.3f;
        settings.sfxSlider.value = 0.6f;
        Click("ResetMissionsButton");
        Click("YesResetButton");
        Assert.Equal(Vector2.zero, PrefsManager.GetGameCheckpoint(1495125859));
        Click("CreditsButton");
        // The credits panel counts as shown when its scale is not zero, not when it is active.
        Assert.NotEqual(Vector3.zero, GameObject.Find("CreditsPanel").transform.localScale);

        Player.Reset();
        Assert.Equal((0.3f, 0.6f), (PrefsManager.Instance.musicVolume, PrefsManager.Instance.sfxVolume));
    }

    [Fact]
    public void HelpOpensFromTheNavMenuAndEscapeClosesIt()
    {
        BootHome();
        WalkToMenu();
        Click("Circle");
        Click("PersistentPrefab(Clone)/OverlayCanvas/NavMenu/Help");
        Assert.NotNull(Object.FindObjectOfType<UIPopupHelp>());
        Keyboard.Press(KeyCode.Escape);
        Player.Step(2);
        Keyboard.Release(KeyCode.Escape);
        Player.Run(1f);
        Assert.Null(Object.FindObjectOfType<UIPopupHelp>());
    }
}
