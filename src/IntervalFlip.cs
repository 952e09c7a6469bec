/*
 * Patrols an enemy by reversing its facing every flipInterval seconds and moving it in its facing
 * direction on each Update. It also flags horizontal movement on the animator when a parameter id
 * is set.
 */
using UnityEngine;

[System.Serializable]
public class IntervalFlip
{
    public EnemyController enemyController;
    public CharacterController2D characterController;
    public Animator animator;
    public int horizontalInputParamId;
    public float flipInterval;
    public float flipTime = Time.time;
    
    public void Update()
    {
        if (Time.time >= flipTime)
        {
            flipTime = Time.time + flipInterval;
            enemyController.FlipTransform();
        }
        enemyController.Move(enemyController.IsFacingRight() ? Vector2.right : Vector2.left);
        if (horizontalInputParamId != 0)
        {
            animator.SetBool(horizontalInputParamId, true);
        }
    }
}
