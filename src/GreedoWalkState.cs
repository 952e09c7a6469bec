/*
 * On entering this state, tells the GreedoController on the animator's parent that the shot should
 * end; the controller is cached after the first lookup.
 */
using UnityEngine;

public class GreedoWalkState : StateMachineBehaviour
{
  private GreedoController _greedo;

  public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    if(_greedo == null) {
      _greedo = animator.transform.parent.GetComponent<GreedoController>();
    }
    
    _greedo.SetShotShouldEnd();
  }
}
