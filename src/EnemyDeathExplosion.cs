/*
 * Pooled death effect: spawning parents it to the world wrapper, shows it and starts its
 * particles, and Update returns it to GameplayPool once three seconds have passed.
 */
using UnityEngine;

public class EnemyDeathExplosion : PoolableComponent {
    private static readonly float _Lifetime = 3f;

    [SerializeField]
    private ParticleSystem _particles;    

    private float _expirationTime;

    public override void EarlyAwake() {
        transform = gameObject.transform;
        spawned = false;
    }

    public override void PrepareSpawn() {
        spawned = true;
        transform.SetParent(GameplayController.Instance.worldWrapperTransform);
        gameObject.SetActive(true);
        _particles.Play();
        // Expiry is set on each spawn, so a reused instance gets a fresh three seconds.
        _expirationTime = Time.time + _Lifetime;
    }

    public override void PrepareDespawn() {
        spawned = false;
        gameObject.SetActive(false);
    }

    public override void Despawn() {
        GameplayPool.Instance.DespawnDeathEffect(this);
    }

    void Update() {
        if (Time.time > _expirationTime) {
            Despawn();
        }
    }
}
