/*
 * Animator state behaviours that relay the Emperor's corkscrew and lightning animation states to
 * EmperorController and MeleeController on the animator's parent object. Entering the corkscrew
 * state disables melee and starts a dash. Leaving it clears doubleJumpPressed, re-enables melee
 * and ends the dash. Leaving the end-corkscrew state completes the dash transition. The lightning
 * state starts the attack on entry and, on exit, spawns the bolt using the scale x sign as facing.
 */
using UnityEngine;

public class EmperorCorkscrewAtackState : StateMachineBehaviour
{
    MeleeController _meleeController;
    EmperorController _emperor;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Components are looked up once and cached; they sit on the parent because the animator is
        // on a child object.
        if (_meleeController == null)
        {
            _meleeController = animator.transform.parent.GetComponent<MeleeController>();
            _emperor = animator.transform.parent.GetComponent<EmperorController>();
        }
        _meleeController.DisableAttack();
        _emperor.Dash();
    }

    /// <summary>
    /// Upon exiting our corkscrew animation state, we clear the double jump flag,
    /// re-enable melee attacks and end the dash.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("doubleJumpPressed", false);
        _meleeController.EnableAttack();
        _emperor.EndDash();
    }
}

public class EmperorEndCorkscrewState : StateMachineBehaviour
{
    EmperorController _emperor;
    MeleeController _meleeController;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_emperor == null)
        {
            _emperor = animator.transform.parent.GetComponent<EmperorController>();
            _meleeController = animator.transform.parent.GetComponent<MeleeController>();
        }
        _emperor.EndDashTransitionComplete();
        _meleeController.EnableAttack();
    }
}

public class EmperorLightningState : StateMachineBehaviour
{
    EmperorController _emperor;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_emperor == null)
        {
            _emperor = animator.transform.parent.GetComponent<EmperorController>();
        }
        _emperor.LightningAttack();
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // _emperor is only assigned in OnStateEnter, so this relies on the state having been
        // entered first.
        _emperor.SpawnLightning(_emperor.transform.localScale.x);
        _emperor.EndLightningAttack();

    }
}
