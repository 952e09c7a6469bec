/*
 * Pooled enemy blaster projectile. PrepareSpawn parents the bolt to the world wrapper and
 * collapses its x scale to zero. Fire or FireStraight then set a flat velocity, an orientation and
 * a four-second expiry. Update first stretches the bolt back to full length and only then moves
 * it. Hitting the player deals damage and notifies the shooting enemy, and every non-ignored
 * trigger, expiry or deflection hands the bolt back to GameplayPool.
 */
using UnityEngine;

public class BlasterBolt : PoolableComponent {
    private const float _Scale = 1;
    private const float _Speed = 8;
    /// <summary>
    /// Default spread for Fire, in degrees either side of the aimed direction; for example 10 gives
    /// a random turn in [-10, 10].
    /// </summary>
    private const float _ImperialAccuracyRange = 10;
    private const float _Lifetime = 4;
    private const int _Damage = 1;

    [Header("Audio")]
    [HideInInspector]
    public Sound sound;
    
    [HideInInspector]
    public EnemyController owner;

    private Vector3 _velocity;
    private float _expirationTime;
    /// <summary>
    /// Speed of the current shot, and also the rate in x-scale units per second at which Update
    /// stretches the bolt; at 8 it reaches full length in 0.125 s.
    /// </summary>
    private float _speed;

    public override void EarlyAwake() {
        sound = GetComponent<Sound>();
        transform = gameObject.transform;
        spawned = false;
    }

    public override void PrepareSpawn() {
        spawned = true;
        transform.SetParent(GameplayController.Instance.worldWrapperTransform);
        // A zero x scale makes Update replay the stretch-in each time the bolt is reused from the
        // pool.
        transform.localScale = new Vector3(0, transform.localScale.y, transform.localScale.z);
        gameObject.SetActive(true);
    }

    public override void PrepareDespawn() {
        spawned = false;
        gameObject.SetActive(false);
    }

    public override void Despawn() {
        GameplayPool.Instance.DespawnBolt(this);
    }

    public void Fire(Vector3 sourcePos, Vector3 targetPos, EnemyController owner, float accuracy = _ImperialAccuracyRange, bool playSound = true) {
        if (playSound) {
            sound.Play(true);
        }
        this.owner = owner;
        _speed = _Speed;

        // Calculate direction vector
        _velocity = (targetPos - sourcePos).normalized * _speed;
        _velocity.z = 0;

        // Apply imperial accuracy with variance!
        _velocity = Quaternion.AngleAxis(Random.Range(-accuracy, accuracy), Vector3.forward) * _velocity;

        // Turns the bolt's +x axis onto the velocity so its length lies along the flight path.
        Quaternion rot = Quaternion.FromToRotation(new Vector3(_speed, 0, 0), _velocity);
        transform.localRotation = rot;

        _expirationTime = Time.time + _Lifetime;
    }

    // Fire straight horizontally disregarding target y
    public void FireStraight(Vector3 sourcePos, Vector3 targetPos, EnemyController owner, float speedOverride = _Speed, bool playSound = true) {
        // Moving the target to the source's height and depth leaves a purely horizontal direction,
        // either left or right.
        targetPos = new Vector3(targetPos.x, sourcePos.y, sourcePos.z);
        _speed = speedOverride;
        this.owner = owner;
        if (playSound) {
            sound.Play(false);
        }
        // Calculate direction vector
        _velocity = (targetPos - sourcePos).normalized * _speed;
        _velocity.z = 0;

        _velocity = Quaternion.AngleAxis(0, Vector3.forward) * _velocity;
        
        Quaternion rot = Quaternion.FromToRotation(new Vector3(_speed, 0, 0), _velocity);
        transform.localRotation = rot;

        _expirationTime = Time.time + _Lifetime;
    }

    void Update() {
        if (Time.time > _expirationTime) {
            Despawn();
            return;
        }

        Vector3 localScale = transform.localScale;
        // Stretching and travel are exclusive, so the bolt stays put until its x scale reaches
        // _Scale, and that time counts against the lifetime.
        if (localScale.x < _Scale) {
            float newScaleX = localScale.x + _speed * Time.deltaTime;
            if (newScaleX > _Scale) newScaleX = _Scale;
            localScale.x = newScaleX;
            transform.localScale = localScale;
            return;
        }

        transform.localPosition += (_velocity * Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D other) {
        // Triggers on these two layers pass through without effect.
        if (other.gameObject.layer == LayerManager.ColliderGenTrigger || other.gameObject.layer == LayerManager.AirJet) {
            return;
        }

        if (other.gameObject.layer == LayerManager.Player) {
            GameplayController.Instance.player.swapController.playerMovement.HandleHit(_Damage);
            if (owner != null) {
                owner.HandleSuccessfullyShotPlayer();
            }
        }
        // Every other trigger ends the bolt, whether or not it was the player.
        Despawn();
    }

    public void HandleDeflection() {
        Despawn();
        PlayerBlasterBolt bolt = GameplayPool.Instance.SpawnPlayerBolt();
        // The reflected bolt is aimed at the shooter's tile, so owner must have been set by Fire
        // or FireStraight first.
        bolt.FireFromLightsaber(transform.position, owner.enemyTile.transform.position, Vector3.zero, 2);
    }
}
