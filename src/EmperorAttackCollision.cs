/*
 * Gives a character two attack hit boxes, a box for lightning and a capsule for a dash, which
 * callers switch on and off and probe on each call to a check method. Each check overlaps its
 * collider against a contact filter into one shared eight-slot buffer, then damages what it finds.
 * EnemyTileT1 tiles are only damaged once their last hit is at least the delay old, while other
 * ITakeDamage targets are damaged on every call. Lightning hits and dash hits on EnemyTileT1 tiles
 * spawn a pooled lightning-hit effect.
 */
using UnityEngine;

public class EmperorAttackCollision : MonoBehaviour
{
    [SerializeField]
    private BoxCollider2D _lightningCollider;
    public BoxCollider2D lightningCollider
    {
        get { return _lightningCollider; }
    }

    [SerializeField]
    private CapsuleCollider2D _dashCollider;
    public CapsuleCollider2D dashCollider
    {
        get { return _dashCollider; }
    }

    public void EnableLightningCollider()
    {
        if (_lightningCollider != null)
        {
            _lightningCollider.enabled = true;
        }
    }

    public void DisableLightningCollider()
    {
        if (_lightningCollider != null)
        {
            _lightningCollider.enabled = false;
        }
    }

    public void EnableDashCollider()
    {
        if (_dashCollider != null)
        {
            _dashCollider.enabled = true;
        }
    }

    public void DisableDashCollider()
    {
        if (_dashCollider != null)
        {
            _dashCollider.enabled = false;
        }
    }

    [SerializeField]
    private ContactFilter2D _lightningFilter;
    [SerializeField]
    private ContactFilter2D _screwFilter;

    /// <summary>
    /// Shared by both checks and overwritten on each call; only up to eight overlaps are reported
    /// per call, so any further targets are skipped for that call.
    /// </summary>
    private Collider2D[] _attackCollisionResults = new Collider2D[8];

    [SerializeField]
    private float _dashTimeDelay = 0.5f;
    [SerializeField]
    private int _dashDamage = 2;

    [SerializeField]
    private float _lightningTimeDelay = 0.5f;
    [SerializeField]
    private int _lightningDamage = 1;

    public void CheckLightningCollision()
    {
        // Cutoff for re-hitting: at Time.time 10 with a 0.5 delay this is 9.5, so an enemy last
        // hit at 9.4 takes damage and one hit at 9.6 is skipped.
        float rehittableTime = Time.time - _lightningTimeDelay;
        int collisionCount = _lightningCollider.OverlapCollider(_lightningFilter, _attackCollisionResults);
        for (int i = 0; i < collisionCount; i++)
        {
            Collider2D collider = _attackCollisionResults[i];

            // The Tile is looked up on the attached rigidbody's object, not on the collider's own
            // object.
            Tile tile = collider.attachedRigidbody.GetComponent<Tile>();
            if (tile is EnemyTileT1)
            {
                EnemyTileT1 enemy = tile as EnemyTileT1;

                //check enemy hit time here
                if (enemy.timeOfLastHit <= rehittableTime)
                {
                    //deal damage
                    enemy.HandleHit(_lightningDamage);

                    //spawn fx
                    EmperorLightningHit hit = GameplayPool.Instance.SpawnLightningHit();
                    hit.Init(enemy.transform.position);
                }
            }
            else
            {
                // These targets have no hit-time throttle, so they take damage on every call while
                // they overlap.
                ITakeDamage target = collider.attachedRigidbody.GetComponent<ITakeDamage>();
                if (target != null)
                {
                    target.HandleHit(_lightningDamage);

                    //spawn fx
                    EmperorLightningHit hit = GameplayPool.Instance.SpawnLightningHit();
                    hit.Init(collider.transform.position);
                }
            }
        }
    }

    public void CheckDashCollision()
    {
        float rehittableTime = Time.time - _dashTimeDelay;

        // The dash probes with the screw filter, not the lightning filter.
        int collisionCount = _dashCollider.OverlapCollider(_screwFilter, _attackCollisionResults);
        for (int i = 0; i < collisionCount; i++)
        {
            Collider2D collider = _attackCollisionResults[i];

            Tile tile = collider.attachedRigidbody.GetComponent<Tile>();
            if (tile is EnemyTileT1)
            {
                EnemyTileT1 enemy = tile as EnemyTileT1;

                //check enemy hit time here
                if (enemy.timeOfLastHit <= rehittableTime)
                {
                    //deal damage
                    enemy.HandleHit(_dashDamage);

                    //spawn fx
                    EmperorLightningHit hit = GameplayPool.Instance.SpawnLightningHit();
                    hit.Init(enemy.transform.position);
                }
            }
            else
            {
                ITakeDamage target = collider.attachedRigidbody.GetComponent<ITakeDamage>();
                if (target != null)
                {
                    // Other targets hit by the dash get damage only, with no effect spawned.
                    target.HandleHit(_dashDamage);
                }
            }
        }
    }
}
