using System;
using GarvaRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// A test that plays the game as the start does: boots through the scene table and acts through the pointer, keys and pad.
/// </summary>
public abstract class PlayTest : GameDataTest
{
    protected static string Active => SceneManager.GetActiveScene().name;
    protected static PlayerController Hero => GameplayController.Instance.player;
    protected static Vector3 At => Hero.transform.localPosition;

    // From PreloadScene to the splash; statics that a boot earlier in this process left set are cleared first.
    protected static void Boot()
    {
        AssetManager.InitComplete = PersistController.InitComplete = SoundManager.InitComplete = false;
        GameDepsController.InitComplete = TilePool.InitComplete = GameplayPool.InitComplete = false;
        SpeechIndicatorPool.InitComplete = SpeechBubblePool.InitComplete = GameBuilder.BuilderOptionPool.InitComplete = GameBuilder.BuilderBackgroundPool.InitComplete = false;
        StoryTile.StoryTilesInRange.Clear();
        SceneController.CurrentScene = SceneController.CurrentScene = SceneName.Preload;
        // The enemies' and effects' chance rolls repeat from run to run.
        UnityEngine.Random.InitState(1);
        Scenes.RegisterAll();
        SceneManager.LoadScene(Scenes.First);
        Assert.True(Player.RunUntil(() => Active == "Home", 5));
    }

    // Boot, then a tap on the splash: the home level, where the intro ends once the hero lands and the menu comes.
    protected static void BootHome()
    {
        Boot();
        Player.Run(1f);
        Click("bg");
        Assert.True(Player.RunUntil(() => Active == "HomeMiniGame", 5));
        Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIHomeMenu>() != null, 8));
        Player.Run(0.5f);
    }

    protected static void Open(string scene)
    {
        SceneManager.LoadScene(scene);
        Assert.True(Player.RunUntil(() => Active == scene, 2));
        Player.Run(1f);
    }

    protected static void Click(string name)
    {
        Assert.True(Pointer.Click(GameObject.Find(name)), "click " + name);
        Player.Run(0.5f);
    }

    protected static void Press(KeyCode key)
    {
        Keyboard.Press(key);
        Player.Step(2);
        Keyboard.Release(key);
        Player.Run(0.5f);
    }

    // Holds the pad's arrow until the hero reaches x (or a wall stops it).
    protected static void WalkTo(float x)
    {
        KeyCode key = At.x < x ? KeyCode.RightArrow : KeyCode.LeftArrow;
        Keyboard.Press(key);
        Player.RunUntil(() => Math.Abs(At.x - x) < 0.3f || Hero.isDead, 10);
        Keyboard.Release(key);
        Player.Run(0.5f);
    }

    // On the home level, the hero walked (on a pad) into the menu zone right of its start, and the menu up.
    protected static void WalkToMenu()
    {
        Keyboard.Joystick("Microsoft Xbox One Wired Controller");
        WalkTo(57f);
        Player.Run(2f);
    }

    // A story game handed to the Gameplay scene, as Story's play buttons do, with a pad plugged in.
    protected static void PlayStory(long id)
    {
        BootHome();
        Keyboard.Joystick("Microsoft Xbox One Wired Controller");
        PersistController.Instance.SetGame(Array.Find(AssetManager.StoryGames, g => g.id == id));
        Open("Gameplay");
    }

    // Story, then the light mission of the planet shown (Mos Eisley at first).
    protected static void PlayLightMission()
    {
        Keyboard.Joystick("Microsoft Xbox One Wired Controller");
        Open("Story");
        Click("LightPlayButton");
        Assert.True(Player.RunUntil(() => Active == "Gameplay" && GameplayController.Instance.player != null, 5));
        Player.Run(1f);
    }
}
