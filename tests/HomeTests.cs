using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class HomeTests : GameDataTest
{
    [Fact]
    public void TheHomeLevelStreamsAndItsHeroLandsOnTheFloorThenTheMenuComes()
    {
        AssetManager.InitComplete = PersistController.InitComplete = SoundManager.InitComplete = false;
        GameDepsController.InitComplete = TilePool.InitComplete = false;
        Scenes.RegisterAll();
        SceneManager.LoadScene(Scenes.First);
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 5));
        Player.Run(1f);
        Assert.True(Pointer.Click(Object.FindObjectOfType<SplashScreenManager>().bg.gameObject));
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "HomeMiniGame", 5));

        // The intro ends on its own event; the hero then falls from its start (44, 32) onto the floor's top row (y 27).
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<UIHomeMenu>() != null, 8));
        PlayerController hero = GameplayController.Instance.player;
        Assert.True(hero.characterController.isGrounded);
        Assert.InRange(hero.transform.localPosition.y, 27.5f, 28.6f);
        Assert.Equal(44f, hero.transform.localPosition.x, 1);
        Assert.NotNull(Object.FindObjectOfType<TerrainTile>());
    }
}
