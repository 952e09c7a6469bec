/*
 * When the animator leaves this state, clears the double-jump flag on the HanController of the
 * animator's parent, which is looked up once and cached.
 */
using UnityEngine;

public class HanShootState : StateMachineBehaviour
{
  private HanController _han;

  public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    if(_han == null) {
      _han = animator.transform.parent.GetComponent<HanController>();
    }

    _han.SetDoubleJumpPressed(false);
  }
}
