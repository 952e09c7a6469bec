/*
 * Pooled musical-note projectile. Fire plays a random note clip and sets a constant velocity
 * toward the target. Update grows the note from zero scale, adds random jitter every frame and
 * retires it once it strays too far horizontally from the camera. Any trigger contact damages a
 * qualifying target, despawns the note and leaves an explosion. PrepareSpawn caches the camera
 * transform and ranges that Update relies on.
 */
using UnityEngine;

public sealed class DroopySerenade : PoolableComponent {
  [SerializeField] private AudioClip[] _notes;

  private const float _Speed = 6.5f;
  private Vector3 _velocity;
  private int _damage;
  private Transform _gameplayCameraTransform;

  [SerializeField] private Collider2D _collider2D;
  private const float _ScaleDuration = 0.2f;

  private float _spawnTime;
  private float _scaleEndTime;

  private float _firingRange = 8f;
  private float _firingColliderRange = 6.5f;

  private Vector3 _targetScale = Vector3.one;
  private Vector3 _spawnScale = Vector3.zero;

  private const float _DriftScale = 2f;

  public override void EarlyAwake() {
    transform = gameObject.transform;
  }

  public override void PrepareSpawn() {
    spawned = true;

    // Half the visible width of the main orthographic camera: size 5 at 1920×1080 gives about 8.89
    // units, with despawn one unit further out.
    _firingColliderRange = Camera.main.orthographicSize * Screen.width / Screen.height;
    _firingRange = _firingColliderRange + 1.0f;

    transform.SetParent(GameplayController.Instance.worldWrapperTransform.transform);
    transform.localScale = _spawnScale;
    _spawnTime = Time.time;
    _scaleEndTime = _spawnTime + _ScaleDuration;

    gameObject.SetActive(true);

    _gameplayCameraTransform = GameplayController.Instance.gameplayCamera.transform;

    _collider2D.enabled = true;
  }

  public override void PrepareDespawn() {
    spawned = false;

    gameObject.SetActive(false);
  }

  public override void Despawn() {
    GameplayPool.Instance.DespawnDroopySerenade(this);
  }

  private void Update() {
    float diffX = transform.position.x - _gameplayCameraTransform.position.x;

    // Past the visible half-width the collider switches off; one more unit out, the note despawns.
    if (Mathf.Abs(diffX) > _firingColliderRange) {
      _collider2D.enabled = false;

      if (Mathf.Abs(diffX) > _firingRange) {
        Despawn();

        return;
      }
    }

    float time = Time.time;

    if (transform.localScale != _targetScale) {
      // Scales from zero to full size over 0.2 s after spawn.
      float t = Mathf.Clamp01((time - _spawnTime) / _ScaleDuration);
      transform.localScale = Vector3.Lerp(_spawnScale, _targetScale, t);
    }

    // Random jitter of up to 2 units per second, rolled anew each frame.
    Vector2 variance = Random.insideUnitCircle * _DriftScale;

    transform.localPosition += (_velocity + new Vector3(variance.x, variance.y, 0f)) * Time.deltaTime;
  }

  public void Fire(Vector3 sourcePos, Vector3 targetPos, Vector3 playerVelocity, int damage) {
    _damage = damage;

    AudioClip note = _notes[Random.Range(0, _notes.Length)];

    if (note != null) {
      SoundManager.Instance.PlayGameSoundEffect(note);
    }

    GameplayInput input = GameplayInput.Instance;

    // Without left or right input the player's horizontal velocity is ignored.
    if (!input.Left && !input.Right) {
      playerVelocity.x = 0f;
    }

    _velocity = (targetPos - sourcePos).normalized * _Speed;
    _velocity.z = 0f;

    // Starts the note one frame's worth of player velocity ahead, with vertical speed doubled and
    // clamped to -7.5..12.5.
    Vector3 initialVelocity = new Vector3(
      playerVelocity.x,
      Mathf.Clamp(playerVelocity.y * 2f, -7.5f, 12.5f),
      0f
    ) * Time.deltaTime;

    transform.localPosition = sourcePos + initialVelocity;
  }

  private void OnTriggerEnter2D(Collider2D other) {
    if (other.gameObject.layer == LayerManager.ColliderGenTrigger) {
      return;
    }

    int layerMask = 1 << other.gameObject.layer;

    // Damage applies only when the layer is in both masks; any other contact still despawns the
    // note.
    if (LayerManager.PlayerBoltDamageMask == (LayerManager.PlayerBoltDamageMask | layerMask) &&
      LayerManager.SolidTileMask == (LayerManager.SolidTileMask | layerMask)
    ) {
      ITakeDamage target = other.GetComponent<ITakeDamage>();

      if (target != null) {
        target.HandleHit(_damage);
      }
    }

    Despawn();

    // The explosion copies the note's position, which despawning left unchanged.
    ExplosionEffect explosion = GameplayPool.Instance.SpawnExplosionEffect();
    explosion.transform.localPosition = transform.localPosition;
  }
}
