using UnityEngine;

public class ChewieShootState : StateMachineBehaviour
{
    ChewieController _controller;

    /// <summary>
    /// Upon exiting our Shot animation state, we let the controller
    /// know that the shot has ended.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_controller == null)
        {
            // The Animator sits on a child of the object holding ChewieController, so the lookup
            // goes through the parent; the result is cached after the first exit.
            _controller = animator.transform.parent.GetComponent<ChewieController>();
        }

        _controller.HandleShotEnded();
    }
}
