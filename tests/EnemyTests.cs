using System;
using System.Linq;
using GarvaRio;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class EnemyTests : PlayTest
{
    // The hearts that the HUD shows, by their fill.
    static float Hearts => GameplayController.Instance.hud.uiPlayerHealth.heartRects
        .Where(h => h.gameObject.activeSelf).Sum(h => h.GetComponentInChildren<Image>().fillAmount);

    static EnemyTileT1[] Enemies => UnityEngine.Object.FindObjectsOfType<EnemyTileT1>();

    static void PlayStory(long id)
    {
        BootHome();
        Keyboard.Joystick("Microsoft Xbox One Wired Controller");
        PersistController.Instance.SetGame(Array.Find(AssetManager.StoryGames, g => g.id == id));
        Open("Gameplay");
    }

    [Fact]
    public void EchoBasesWampaHurtsTheHeroAndDiesToTheSaberAndStaysDeadAfterTheCheckpoint()
    {
        PlayStory(1499718437);
        float full = Hearts;
        WalkTo(88f);
        EnemyTileT1 wampa = Enemies.Single();
        Assert.True(Player.RunUntil(() => Hearts < full, 5), "the wampa comes and strikes");
        for (int i = 0; i < 10 && wampa.GetState() == 0; i++)
        {
            Press(KeyCode.JoystickButton18);
        }
        Assert.Equal(1, wampa.GetState());
        Assert.False(wampa.gameObject.activeSelf);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<EnemyDeathExplosion>(), e => e.spawned);
        Assert.False(Hero.isDead);

        // Back over the checkpoint, which saves the map state again; a restart there leaves the wampa dead.
        WalkTo(92f);
        Assert.Equal(new Vector2(89f, 80f), GameplayController.Instance.lastCheckpoint);
        Click("PauseButton");
        Click("CheckpointButton");
        Player.Run(1f);
        Assert.Equal(full, Hearts);
        WalkTo(92f);
        Player.Run(3f);
        Assert.Empty(Enemies);
        Assert.Equal(full, Hearts);
    }
}
