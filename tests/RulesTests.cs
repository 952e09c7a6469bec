/*
 * Checks game rules directly on model objects and, where a scene is needed, inside a running light
 * mission. MapState and Unlocks are each saved and then loaded into a fresh instance to show the
 * round trip. The health test spaces hits with half-second runs so they fall outside the
 * invincible window. The pool test despawns a taken coin, gets the same instance back and checks
 * that its state can be reset.
 */
using GarvaRio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class RulesTests : PlayTest
{
    [Fact]
    public void MapStateRoundTripsAndADuplicateKeyLoadsNothing()
    {
        var state = new MapState();
        state.AddStateData(13540, 1);
        state.AddStateData(13541, 2);
        var loaded = new MapState();
        Assert.True(loaded.Load(state.Save()));
        Assert.Equal((1, 2, 0), (loaded.GetStateData(13540), loaded.GetStateData(13541), loaded.GetStateData(7)));

        // Two entries for key 5 make Load return false. The earlier data is cleared anyway, so
        // 13540 then reads 0.
        Assert.False(loaded.Load("{\"tiles\":[{\"key\":5,\"state\":1},{\"key\":5,\"state\":0}]}"));
        Assert.Equal(0, loaded.GetStateData(13540));
        // A null save loads without failing.
        Assert.True(loaded.Load(null));
    }

    [Fact]
    public void APlanetsMissionsOpenWhenBothMissionsOfThePlanetBeforeItAreDone()
    {
        var unlocks = new Unlocks();
        unlocks.Load(null);
        Assert.True(unlocks.AreMissionsUnlocked(Locale.TatooineB));
        Assert.True(unlocks.IsUnlocked(CharacterOption.Luke));
        Assert.False(unlocks.AreMissionsUnlocked(Locale.DeathStarA));
        Assert.True(unlocks.CompleteMission(Mission.MosEisleyLS));
        // Completing a mission a second time reports false, so completion counts once.
        Assert.False(unlocks.CompleteMission(Mission.MosEisleyLS));
        Assert.False(unlocks.AreMissionsUnlocked(Locale.DeathStarA));
        unlocks.CompleteMission(Mission.MosEisleyDS);
        Assert.True(unlocks.Unlock(CharacterOption.Greedo));

        var again = new Unlocks();
        again.Load(unlocks.Save());
        Assert.True(again.AreMissionsUnlocked(Locale.DeathStarA));
        Assert.False(again.AreMissionsUnlocked(Locale.HothA));
        Assert.True(again.IsUnlocked(CharacterOption.Greedo));
    }

    [Fact]
    public void AHitLeavesTheHeroBrieflyInvincibleHealsClampAndTheLastHeartKills()
    {
        BootHome();
        PlayLightMission();
        CharacterMovementController2D hero = Hero.swapController.playerMovement;
        Player.Run(0.5f);
        hero.HandleHit(1);
        hero.HandleHit(1);
        // Health at 4 after two hits of 1 means only the first one counted.
        Assert.Equal(4, hero.health);
        Player.Run(0.5f);
        hero.HandleHit(2);
        Assert.Equal(2, hero.health);
        hero.HandleHealthPowerup(5);
        // After a hit of 2 leaves 2, a heal of 5 is clamped to 5 rather than reaching 7.
        Assert.Equal(5, hero.health);
        Player.Run(0.5f);
        hero.HandleHit(100);
        Assert.True(Hero.isDead);
    }

    [Fact]
    public void APooledCoinTakenBeforeCanBeTakenAgainWhereverItIsReused()
    {
        BootHome();
        PlayLightMission();
        var coin = (CoinTile)TilePool.Instance.Spawn(TileType.Coin);
        coin.SetState(1);
        coin.Despawn();
        // The pool hands back the very instance that was despawned, still carrying state 1.
        Assert.Same(coin, TilePool.Instance.Spawn(TileType.Coin));
        coin.SetState(0);
        Assert.True(coin.GetComponents<BoxCollider2D>()[0].enabled);
    }
}
