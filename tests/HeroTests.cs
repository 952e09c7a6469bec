/*
 * Plays one story game per hero, plus three games under special titles, and checks which movement
 * controller the hero gets. It also checks that the hero walks right, and that its attack shows
 * either a melee animation state or spawned projectiles. WalkAndAttack is the single path for
 * every case. It hands the game to PersistController, loads Gameplay, waits for a player bound to
 * that game, then walks and attacks with fixed timings. The returned tuple carries the movement
 * controller's type, the distance moved, the melee state and the shot count.
 */
using System;
using System.Linq;
using GarvaRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class HeroTests : PlayTest
{
    // Plays a game as the arcade or the builder hands one over; the hero walks right, then attacks.
    static (Type movement, float moved, bool meleeState, int shots) WalkAndAttack(Game game)
    {
        PersistController.Instance.SetGame(game);
        SceneManager.LoadScene("Gameplay");
        // Waiting on currentGame == game, not only on the scene name, keeps the previous case's
        // game from being measured.
        Assert.True(Player.RunUntil(() => Active == "Gameplay" && GameplayController.Instance.player != null && GameplayController.Instance.currentGame == game, 3));
        Player.Run(1f);
        float x = At.x;
        Keyboard.Hold(KeyCode.RightArrow, 0.5f);
        Player.Run(0.3f);
        // The distance covers the half-second hold plus a further 0.3 seconds.
        float moved = At.x - x;
        Keyboard.Press(KeyCode.JoystickButton18);
        // Twelve frames after the attack press, the first child's Animator is read on layer 0.
        Player.Step(12);
        Animator animator = Hero.transform.GetChild(0).GetComponent<Animator>();
        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
        bool melee = state.IsName("Stationary Attack") || state.IsName("Lightning");
        // Projectiles are counted as spawned PlayerBlasterBolt and DroopySerenade objects
        // together.
        int shots = UnityEngine.Object.FindObjectsOfType<PlayerBlasterBolt>().Count(b => b.spawned) + UnityEngine.Object.FindObjectsOfType<DroopySerenade>().Count(b => b.spawned);
        Keyboard.Release(KeyCode.JoystickButton18);
        Player.Run(0.5f);
        return (Hero.swapController.playerMovement.GetType(), moved, melee, shots);
    }

    [Fact]
    public void EachHeroAndTitleFormMovesAndAttacksItsOwnWay()
    {
        BootHome();
        Keyboard.Joystick("Microsoft Xbox One Wired Controller");
        var melee = new[] { CharacterOption.Luke, CharacterOption.Vader, CharacterOption.Emperor };
        // Every CharacterOption is played. First throws if any hero has no story game.
        foreach (CharacterOption hero in Enum.GetValues(typeof(CharacterOption)))
        {
            Game game = AssetManager.StoryGames.First(g => g.heroChoice == hero);
            var played = WalkAndAttack(game);
            Assert.Equal(hero + "Controller", played.movement.Name);
            Assert.True(played.moved > 2f, hero + " moved " + played.moved);
            // Melee heroes pass on the animator state; the others pass on at least one shot.
            Assert.True(melee.Contains(hero) ? played.meleeState : played.shots > 0, hero + " attacks");
        }

        foreach ((CharacterOption hero, string title, Type form, bool meleeForm) in new[] {
            (CharacterOption.Han, "droopy's band", typeof(DroopyController), false),
            (CharacterOption.Leia, "boushh at the gate", typeof(LeiaController), true),
            (CharacterOption.Vader, "young anakin", typeof(AnakinController), true) })
        {
            Game game = AssetManager.StoryGames.First(g => g.heroChoice == hero);
            string story = game.title;
            // The title is set on the story game object itself and put back after the run.
            game.title = title;
            var played = WalkAndAttack(game);
            game.title = story;
            Assert.Equal(form, played.movement);
            Assert.True(played.moved > 2f, title + " moved");
            Assert.True(meleeForm ? played.meleeState : played.shots > 0, title + " attacks");
        }
    }
}
