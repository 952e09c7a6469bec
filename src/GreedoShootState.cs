/*
 * When the animator leaves this state, clears the double-jump flag on the GreedoController of the
 * animator's parent, which is looked up once and cached.
 */
using UnityEngine;

public class GreedoShootState : StateMachineBehaviour
{
  private GreedoController _greedo;

  public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    if(_greedo == null) {
      _greedo = animator.transform.parent.GetComponent<GreedoController>();
    }
    
    _greedo.SetDoubleJumpPressed(false);
  }
}
