using UnityEngine;

/// <summary>
/// Base of the enemy behaviours: a plain object that an EnemyTileT1 drives each frame, handed out by
/// EnemyControllerPool. Facing is the sign of the tile's localScale.x; movement goes through the
/// tile's EnemyMovementController.
/// </summary>
public abstract class EnemyController
{
    public enum AttackMode
    {
        Melee,
        Ranged,
    }

    /// <summary>
    /// Hits it takes before dying, at the heroes' damage of 1 or 2.
    /// </summary>
    protected int _maxHealth = 3;
    protected int _health;

    protected Animator _animator;
    /// <summary>
    /// The hero, or null once it is dead or gone (refreshed by Update).
    /// </summary>
    protected PlayerController _player;
    protected bool _aggro;
    protected float _playerCheckInterval = 0.5f;
    /// <summary>
    /// Within 1.5 units by default (a bite's reach); ranged enemies set their own.
    /// </summary>
    protected float _playerCheckRangeSquared = 2.25f;

    private float _nextPlayerCheckTime;
    private bool _playerInRange;

    public EnemyTileT1 enemyTile { get; private set; }

    public virtual void Initialize(EnemyTileT1 enemyTile, Animator animator, PlayerController player)
    {
        this.enemyTile = enemyTile;
        _animator = animator;
        _player = player;
        _health = _maxHealth;
        _aggro = false;
        _nextPlayerCheckTime = 0f;
        _playerInRange = false;
        // Every spawn starts facing right, as its movement controller does.
        if (!IsFacingRight())
        {
            FlipTransform();
        }
        SetupAnimatorParameterIDs();
    }

    public virtual void Update()
    {
        PlayerController player = GameplayController.Instance.player;
        _player = player != null && !player.isDead ? player : null;
    }

    protected abstract void SetupAnimatorParameterIDs();

    protected abstract void PlayDeathRattle();

    /// <summary>
    /// Called by the attack frame of the animation (EnemyAnimationEventReceiver).
    /// </summary>
    public abstract void Attack(AttackMode mode);

    /// <summary>
    /// Animation events numbered per enemy.
    /// </summary>
    public virtual void Custom(int mode)
    {
    }

    public virtual void HandleSuccessfullyShotPlayer()
    {
    }

    /// <summary>
    /// Rechecked at most once per _playerCheckInterval; the range is squared.
    /// </summary>
    public bool IsPlayerInRange()
    {
        if (_player == null)
        {
            return false;
        }
        if (Time.time >= _nextPlayerCheckTime)
        {
            _nextPlayerCheckTime = Time.time + _playerCheckInterval;
            _playerInRange = (_player.transform.position - enemyTile.transform.position).sqrMagnitude < _playerCheckRangeSquared;
        }
        return _playerInRange;
    }

    public bool IsFacingRight()
    {
        return enemyTile.transform.localScale.x > 0f;
    }

    /// <summary>
    /// True with no hero to face.
    /// </summary>
    public bool IsFacingPlayer()
    {
        if (_player == null)
        {
            return true;
        }
        float diffX = _player.transform.position.x - enemyTile.transform.position.x;
        return diffX == 0f || (diffX > 0f) == IsFacingRight();
    }

    public void FacePlayer()
    {
        if (!IsFacingPlayer())
        {
            FlipTransform();
        }
    }

    public void FlipTransform()
    {
        Vector3 scale = enemyTile.transform.localScale;
        enemyTile.transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
    }

    /// <summary>
    /// Walks by the sign of direction.x (zero stops) at the movement controller's haxis × runSpeed.
    /// </summary>
    public void Move(Vector2 direction)
    {
        enemyTile.movementController.right = direction.x > 0f;
        enemyTile.movementController.left = direction.x < 0f;
    }

    /// <summary>
    /// On the last hit: death sound and effect, then the tile's map state turns to dead.
    /// </summary>
    public void HandleHit(int damageAmount)
    {
        if (_health <= 0)
        {
            return;
        }
        _health -= damageAmount;
        if (_health > 0)
        {
            return;
        }
        PlayDeathRattle();
        EnemyDeathExplosion explosion = GameplayPool.Instance.SpawnDeathEffect();
        explosion.transform.localPosition = enemyTile.transform.localPosition;
        enemyTile.SetState(1);
    }
}
