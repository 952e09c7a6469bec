/*
 * Switches an enemy into its attack state when the player comes within range and back out when the
 * player leaves, storing that state in an Animator bool rather than a field. Any Animator
 * parameter id left at 0 turns off the matching animator write.
 */
using UnityEngine;

[System.Serializable]
public class AttackWithinRange
{
    public EnemyController enemyController;
    public CharacterController2D characterController;
    public Animator animator;
    public int aggroParamId;
    public int attackingParamId;
    public int horizontalInputParamId;

    public bool isAttacking
    {
        get => animator.GetBool(attackingParamId);
        private set => animator.SetBool(attackingParamId, value);
    }

    public void Update()
    {
        if (enemyController.IsPlayerInRange())
        {
            // The attacking bool gates this block, so facing, the aggro trigger and stopping
            // happen once on entering range. With attackingParamId at 0 the flag never becomes
            // true, so they repeat every frame.
            if (isAttacking == false)
            {
                enemyController.FacePlayer();

                if (attackingParamId != 0)
                {
                    isAttacking = true;
                }

                if (aggroParamId != 0)
                {
                    animator.SetTrigger(aggroParamId);
                }

                if (horizontalInputParamId != 0)
                {
                    animator.SetBool(horizontalInputParamId, false);
                }

                enemyController.Move(Vector2.zero);
            }
        }
        else if (isAttacking && attackingParamId != 0)
        {
            isAttacking = false;
        }
    }
}
