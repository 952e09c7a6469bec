using UnityEngine;

/// <summary>
/// The home intro: once loaded, its animation's EndIntro event, or a tap, hands over to the game.
/// </summary>
public class IntroAnimationController : MonoBehaviour
{
    public HomeMiniController sceneController;
    public Animator animator;

    void Update()
    {
        if (animator.GetBool("isLoaded") && Input.GetMouseButtonDown(0))
            EndIntro();
    }

    public void EndIntro()
    {
        if (sceneController != null)
            sceneController.TransitionToGame();
        sceneController = null;
    }
}
