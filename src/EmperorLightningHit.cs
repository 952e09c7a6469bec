/*
 * Pooled particle burst: Init places it and starts the particles, Update returns it to the pool
 * half a second after spawning, and despawning stops the particles.
 */
using UnityEngine;

public sealed class EmperorLightningHit : PoolableComponent {
  [SerializeField] private ParticleSystem _particles;

  private const float _Lifetime = 0.5f;

  private float _expirationTime;

  public override void EarlyAwake() {
    transform = gameObject.transform;
  }

  public override void PrepareSpawn() {
    gameObject.SetActive(true);

    // Counted from PrepareSpawn, so calling Init later does not extend the lifetime.
    _expirationTime = Time.time + _Lifetime;
  }

  public override void PrepareDespawn() {
    gameObject.SetActive(false);

    _particles.Stop();
  }

  public override void Despawn() {
    GameplayPool.Instance.DespawnLightningHit(this);
  }

  public void Init(Vector3 position) {
    transform.position = position;
    _particles.Play();
  }

  private void Update() {
    if (Time.time >= _expirationTime) {
      Despawn();
    }
  }
}
