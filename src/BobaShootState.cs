/*
 * When the shoot animator state exits, this behaviour tells the BobaController on the animator's
 * parent that the shot has ended, caching that lookup.
 */
using UnityEngine;

public class BobaShootState : StateMachineBehaviour
{
    private BobaController _controller;
    
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_controller == null)
            _controller = animator.transform.parent.GetComponent<BobaController>();
        
        _controller.HandleShotEnded();
    }
}
