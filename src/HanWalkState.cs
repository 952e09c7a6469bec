/*
 * On entering this state, tells the HanController on the animator's parent that the shot should
 * end; the controller is cached after the first lookup.
 */
using UnityEngine;

public class HanWalkState : StateMachineBehaviour
{
  private HanController _han;

  public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    if(_han == null) {
      _han = animator.transform.parent.GetComponent<HanController>();
    }
    
    _han.SetShotShouldEnd();
  }
}
