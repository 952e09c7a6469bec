/*
 * Plays story missions through the shared play harness and checks enemy behavior. This covers
 * damage to the hero read from the HUD hearts, kills by saber, shots, lightning, bombs and
 * reflected bolts, patrol turns, hover height and bite reach. Enemies are picked out as the single
 * one present or as the one nearest a given local x. Their GetState reads 0 while alive and 1 once
 * killed, which the loops and assertions here depend on. Time advances only through Player.Run,
 * RunUntil and Step; keys are tapped with Press or held between Keyboard.Press and Release.
 */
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

    /// <summary>
    /// Read afresh each time. FindObjectsOfType skips inactive objects, so a deactivated enemy
    /// drops out of the list.
    /// </summary>
    static EnemyTileT1[] Enemies => UnityEngine.Object.FindObjectsOfType<EnemyTileT1>();


    [Fact]
    public void EchoBasesWampaHurtsTheHeroAndDiesToTheSaberAndStaysDeadAfterTheCheckpoint()
    {
        PlayStory(1499718437);
        float full = Hearts;
        WalkTo(88f);
        // Single throws unless exactly one enemy is present at this point.
        EnemyTileT1 wampa = Enemies.Single();
        Assert.True(Player.RunUntil(() => Hearts < full, 10), "the wampa comes and strikes");
        // Attack taps stop as soon as the state leaves 0, with ten taps as the cap, so a miss
        // fails the assertion below instead of looping.
        for (int i = 0; i < 10 && wampa.GetState() == 0; i++)
        {
            Press(KeyCode.JoystickButton18);
        }
        Assert.Equal(1, wampa.GetState());
        // A killed enemy's object is deactivated rather than left in place.
        Assert.False(wampa.gameObject.activeSelf);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<EnemyDeathExplosion>(), e => e.spawned);
        Assert.False(Hero.isDead);

        // Back over the checkpoint, which saves the map state again; a restart there leaves the wampa dead.
        WalkTo(92f);
        // Walking to x 92 passes the checkpoint at (89, 80), which becomes the last checkpoint.
        Assert.Equal(new Vector2(89f, 80f), GameplayController.Instance.lastCheckpoint);
        Click("PauseButton");
        Click("CheckpointButton");
        // One second after restarting at the checkpoint, the hearts are full again.
        Player.Run(1f);
        Assert.Equal(full, Hearts);
        WalkTo(92f);
        Player.Run(3f);
        // Three seconds past the checkpoint, no active enemy exists at all.
        Assert.Empty(Enemies);
        Assert.Equal(full, Hearts);
    }

    /// <summary>
    /// Picks the enemy whose local x is closest to x. On a tie, OrderBy keeps the order
    /// FindObjectsOfType returned.
    /// </summary>
    static EnemyTileT1 Nearest(float x) => Enemies.OrderBy(e => Math.Abs(e.transform.localPosition.x - x)).First();

    [Fact]
    public void TheEmperorsLightningKillsTheAstromechAndABombThePilotWhoShootsHim()
    {
        PlayStory(1495126540);
        float full = Hearts;
        WalkTo(94f);
        EnemyTileT1 droid = Nearest(96f), pilot = Nearest(99f);
        // The attack key is held, not tapped, until the droid's state reaches 1 or four seconds
        // pass.
        Keyboard.Press(KeyCode.JoystickButton18);
        Assert.True(Player.RunUntil(() => droid.GetState() == 1, 4));
        Keyboard.Release(KeyCode.JoystickButton18);

        Assert.True(Player.RunUntil(() => Hearts < full, 5), "the pilot's bolt");
        // A bomb is granted so the Z throw has one to use. The hero then stops one unit left of
        // the pilot.
        Hero.inventory.AddBombs(1);
        WalkTo(pilot.transform.localPosition.x - 1f);
        Press(KeyCode.Z);
        Assert.True(Player.RunUntil(() => pilot.GetState() == 1, 3));
    }

    [Fact]
    public void TheEmperorsLightningKillsThePilotAndTheAstromechWithTheirBoltsInReach()
    {
        PlayStory(1495126540);
        WalkTo(94f);
        EnemyTileT1 droid = Nearest(96f), pilot = Nearest(99f);
        int exceptions = 0;
        // Counts exceptions logged while both enemies are under lightning. The handler comes off
        // in the finally block, so a failing run does not leave it counting in later tests.
        Application.LogCallback log = (message, stack, type) => exceptions += type == LogType.Exception ? 1 : 0;
        Application.logMessageReceived += log;
        Keyboard.Press(KeyCode.JoystickButton18);
        try
        {
            // Both enemies must reach state 1 within eight seconds of holding the attack.
            Assert.True(Player.RunUntil(() => droid.GetState() == 1 && pilot.GetState() == 1, 8));
        }
        finally { Application.logMessageReceived -= log; }
        Keyboard.Release(KeyCode.JoystickButton18);
        Assert.Equal(0, exceptions);
    }

    [Fact]
    public void HansShotsKillTheWompRat()
    {
        PlayStory(1495125859);
        WalkTo(91f);
        EnemyTileT1 rat = Nearest(96f);
        // Same tap loop as above, capped at twelve taps.
        for (int i = 0; i < 12 && rat.GetState() == 0; i++)
            Press(KeyCode.JoystickButton18);
        Assert.Equal(1, rat.GetState());
    }

    [Fact]
    public void ThePatrollingGuardTurnsAtTheWorldsEdgeAndPassingTheEndFlagDoesNotEndTheLevel()
    {
        PlayStory(1495126539);
        WalkTo(86f);
        EnemyTileT1 guard = Nearest(99f);
        Player.Run(4f);
        // After four seconds of patrol, the guard's y stays within a band around 80, and its x
        // stays left of 103.5.
        Assert.InRange(guard.transform.localPosition.y, 79.9f, 80.3f);
        Assert.True(guard.transform.localPosition.x < 103.5f);
        // The level has not ended by this point.
        Assert.False(GameplayController.Instance.gameEnded);
    }

    [Fact]
    public void VadersSaberSendsTheRebelsBoltsBackAndTheyKillHim()
    {
        PlayStory(1502491087);
        WalkTo(91f);
        EnemyTileT1 rebel = Nearest(97f);
        // A swing as a bolt comes within reach: the saber meets it at the swing's hit frame, out of reach of the rebel.
        for (int i = 0; i < 900 && rebel.GetState() == 0; i++)
        {
            Player.Step(1);
            // Each frame, a swing is triggered when any spawned bolt is between 2.2 and 2.8 units
            // right of the hero. The loop gives up after 900 frames.
            if (UnityEngine.Object.FindObjectsOfType<BlasterBolt>().Any(b => b.spawned && b.transform.localPosition.x - At.x is > 2.2f and < 2.8f))
                Press(KeyCode.JoystickButton18);
        }
        Assert.Equal(1, rebel.GetState());
        // The rebel dies more than 3 units to the right, beyond the reach assumed for the saber.
        Assert.True(rebel.transform.localPosition.x - At.x > 3f);
    }

    [Fact]
    public void TreetopVillagesBikeTrooperRisesToItsHoverHeightAsItComes()
    {
        PlayStory(1502490989);
        WalkTo(88f);
        EnemyTileT1 bike = Nearest(96f);
        Player.Run(1f);
        // One unit over the floor's top (79.5), give or take its bob.
        Assert.InRange(bike.transform.localPosition.y, 80.4f, 80.7f);
    }

    [Fact]
    public void TheDetentionBlocksEnemiesCanKillTheHero()
    {
        PlayStory(1495126540);
        WalkTo(93f);
        Assert.True(Player.RunUntil(() => Hero.isDead, 30));
        Assert.NotNull(OverlayController.Instance.pauseMenu);
    }

    [Fact]
    public void TheWompRatBitesOnlyWithinReachFacingTheHero()
    {
        PlayStory(1495125860);
        float full = Hearts;
        WalkTo(90f);
        EnemyTileT1 rat = Nearest(96f);
        Assert.True(Player.RunUntil(() => Hearts < full, 15), "bites");
        // At the moment of the bite, the rat is between 0 and 1.5 units to the right of the hero.
        Assert.InRange(rat.transform.localPosition.x - At.x, 0f, 1.5f);
        Assert.True(rat.transform.localScale.x < 0f, "faces left, toward the hero");
    }

    [Fact]
    public void TheGamorreanTurnsBackBeforeTheWall()
    {
        PlayStory(1502490643);
        WalkTo(86f);
        EnemyTileT1 gamorrean = Nearest(99f);
        float furthest = 0f;
        Assert.True(Player.RunUntil(() =>
        {
            // The furthest x reached is tracked on every frame. The wait ends once the gamorrean
            // has passed 100 and its scale has turned negative.
            furthest = Math.Max(furthest, gamorrean.transform.localPosition.x);
            return furthest > 100f && gamorrean.transform.localScale.x < 0f;
        }, 20));
        // Its furthest point must stay under 101.
        Assert.True(furthest < 101f, "the wall's face is at 101.5: " + furthest);
    }
}
