/*
 * Pooled effect that plays its animator's "Fade Out" state on spawn, toggles its object and
 * spawned flag, and returns itself to the lightning pool on Despawn.
 */
using UnityEngine;

public class EmperorLightningFadeOut : PoolableComponent {
  [SerializeField] private Animator _animator;

  public override void EarlyAwake() {
    transform = gameObject.transform;
  }

  public override void PrepareSpawn() {
    gameObject.SetActive(true);
    spawned = true;

    _animator.Play("Fade Out");
  }

  public override void PrepareDespawn() {
    gameObject.SetActive(false);
    spawned = false;
  }

  public override void Despawn() {
    GameplayPool.Instance.DespawnLightning(this);
  }
}
