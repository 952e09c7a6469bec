/*
 * Patrol behaviour. Each Update walks the enemy forward in its facing direction and turns it
 * around on wall contact. At most once per checkEdgesInterval it also turns when the ground probed
 * ahead is a drop beyond avoidDropsFurtherThan or lies on an avoid layer. A probe that finds
 * nothing below causes no turn.
 */
using UnityEngine;

[System.Serializable]
public class EdgeFlip
{
    public EnemyController enemyController;
    public CharacterController2D characterController;
    public Animator animator;
    public int horizontalInputParamId;
    public int safeLayers;
    public int avoidLayers;
    public float checkEdgesDistance = 1.25f;
    public float checkEdgesInterval = 0.25f;
    public float avoidDropsFurtherThan = 1f;
    private float _avoidCheckTime = Time.time;
    
    public void Update()
    {
        if (characterController.collisionState.left || characterController.collisionState.right)
        {
            enemyController.FlipTransform();
        }
        
        // This throttle means that, with the default 0.25 interval, the ground probe runs about
        // four times a second rather than every frame.
        if (Time.time > _avoidCheckTime)
        {
            _avoidCheckTime = Time.time + checkEdgesInterval;
            
            int checkLayer = avoidLayers | safeLayers;
            RaycastHit2D hit = Physics2D.Raycast(characterController.transform.position + (enemyController.IsFacingRight() ? Vector3.right : Vector3.left) * checkEdgesDistance, Vector2.down,
                Mathf.Infinity, checkLayer);
            if (hit)
            {
                if (hit.distance > avoidDropsFurtherThan)
                {
                    enemyController.FlipTransform();
                }
                else if ((avoidLayers & (1 << hit.transform.gameObject.layer)) > 0)
                {
                    enemyController.FlipTransform();
                }
            }
        }

        // Movement is issued after any flip, so the enemy walks in its new direction in the same
        // frame it turns.
        enemyController.Move(enemyController.IsFacingRight() ? Vector2.right : Vector2.left);
        if (horizontalInputParamId != 0)
        {
            animator.SetBool(horizontalInputParamId, true);
        }
    }
}
