/*
 * Runs a melee guard enemy frame by frame. A throttled edge scan comes first, then a timed
 * flee-panic override. Within aggro range the guard walks toward the player and swings; otherwise
 * it wanders on randomized idle timers. Unlike a turn-animated enemy, it flips its sprite
 * immediately whenever movement points the other way. Animation events in Custom play the swing
 * sound, re-face the player and end the attack. Attack tests a box in front of the guard, and
 * after more than five consecutive misses it flees briefly in a random direction.
 */
using UnityEngine;

[System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "UseStringInterpolation")]
public sealed class EmperorGuard : EnemyController {
  /// <summary>
  /// Seconds between edge scans; the passive wall branch zeroes the timer so the next frame
  /// rescans.
  /// </summary>
  private const float PassiveEdgeBrainUpdateInterval = 1f;

  /// <summary>
  /// Aggro and attack ranges compare horizontal distance only; vertical distance is checked only
  /// once inside attack range.
  /// </summary>
  private const float AggroDistance = 6f;
  private const float HorizontalAttackDistance = 1.5f;
  private const float VerticalAttackDistance = 1f;

  private int _horizontalInputParamId;
  private int _attackParamId;

  private EdgeDetect _edgeBrain;
  private float _edgeBrainUpdateTime;
  private float _idleTime;
  private float _stopIdleTime;

  /// <summary>
  /// While Time.time is below this, Update only keeps running toward _fleePanicRight (unless
  /// attacking) and skips everything else.
  /// </summary>
  private float _fleePanicStopTime;
  private bool _fleePanicRight;

  /// <summary>
  /// Consecutive attacks that missed; any hit resets it.
  /// </summary>
  private int _misses;
  private bool _stranded;

  public EmperorGuard() {
    _edgeBrain = new EdgeDetect();
  }

  /// <summary>
  /// Stored in the animator so the animation event for Custom(3) can clear it.
  /// </summary>
  private bool isAttacking {
    get { return _animator.GetBool(_attackParamId); }
    set { _animator.SetBool(_attackParamId, value); }
  }

  private bool isAggro {
    get { return _aggro; }
    set { _aggro = value; }
  }

  public override void Initialize(EnemyTileT1 enemyTile, Animator animator, PlayerController player) {
    base.Initialize(enemyTile, animator, player);

    StopMoving();

    SetupIdle();

    isAggro = false;
    _playerCheckInterval = 0f;

    _fleePanicStopTime = 0f;
    _misses = 0;

    // Ground and destructible layers are safe footing; hazards, liquids and other enemies are
    // avoided, checked 1.25 units ahead.
    _edgeBrain.Init(
      this,
      this.enemyTile.controller,
      checkEdgesDistance: 1.25f,
      acceptablePenetrationDepth: 0.25f,
      safeLayers: LayerMask.GetMask(LayerManager.GroundLayerName, LayerManager.DestructibleLayerName),
      avoidLayers: LayerMask.GetMask(
        LayerManager.HazardLayerName,
        LayerManager.LiquidLayerName,
        LayerManager.EnemyLayerName
      )
    );
  }

  public override void Update() {
    base.Update();

    // Stranded status changes only on these scans, so it may trail reality by up to one interval.
    if (Time.time > _edgeBrainUpdateTime) {
      _edgeBrain.Update();
      _stranded = _edgeBrain.CheckStranded();

      _edgeBrainUpdateTime = Time.time + PassiveEdgeBrainUpdateInterval;
    }

    if (_fleePanicStopTime > Time.time) {
      if (!isAttacking) {
        SetupMovement(new Vector2(_fleePanicRight ? 1f : -1f, 0f));
      }

      return;
    }

    float diffX = GameplayController.Instance.player.transform.position.x - enemyTile.transform.position.x;
    float totalDistance = Mathf.Abs(diffX);

    // Example: a player 5 units away triggers a chase; at 1 unit the guard stops and checks the
    // 1-unit vertical limit.
    if (totalDistance < AggroDistance) {
      if (!isAggro) {
        isAggro = true;
      }

      if (totalDistance < HorizontalAttackDistance) {
        StopMoving();

        float deltaY = Mathf.Abs(
          GameplayController.Instance.player.transform.position.y - enemyTile.transform.position.y
        );

        // The guard faces the player and starts the swing in the same frame, with no turn delay.
        if (deltaY < VerticalAttackDistance && !isAttacking) {
          FacePlayer();

          isAttacking = true;
        } else if (_edgeBrain.ShouldPanic()) {
          Panic();
        }
      } else if (_edgeBrain.ShouldPanic()) {
        Panic();
      } else if (_stranded) {
        StopMoving();
      } else if (!isAttacking) {
        FacePlayer();

        // Stops short of unsafe footing or walls instead of pushing on while chasing.
        if (!_edgeBrain.IsSafe() || _edgeBrain.DidContactWall() || _edgeBrain.IsFacingNearWall()) {
          StopMoving();
        } else {
          SetupMovement(new Vector2(Mathf.Sign(diffX), 0f));
        }
      }
    } else if (!isAttacking) {
      if (isAggro) {
        isAggro = false;
      }

      if (_edgeBrain.ShouldPanic()) {
        Panic();
      } else if (_stranded) {
        StopMoving();
      } else if (Time.time > _stopIdleTime) {
        SetupIdle();
        SetupMovement(new Vector2(Mathf.Sign(Random.Range(-1f, 1f)), 0f));
      } else if (Time.time > _idleTime) {
        StopMoving();
      } else if (!_edgeBrain.IsSafe() || _edgeBrain.DidContactWall() || _edgeBrain.IsFacingNearWall()) {
        // Reverses at an edge or wall and zeroes the scan timer so the new heading is checked next
        // frame.
        SetupMovement(new Vector2(IsFacingRight() ? -1f : 1f, 0f));
        _edgeBrainUpdateTime = Time.time;
      } else {
        SetupMovement(new Vector2(IsFacingRight() ? 1f : -1f, 0f));
      }
    }
  }

  private void SetupMovement(Vector2 movement) {
    if (Mathf.Approximately(movement.x, 0f)) {
      enemyTile.movementController.haxis = 0f;
      _animator.SetBool(_horizontalInputParamId, false);
    } else {
      // haxis is 1 for either direction; the sign reaches the base class through Move, and the
      // sprite flips at once if it faced the wrong way.
      enemyTile.movementController.haxis = 1f;
      _animator.SetBool(_horizontalInputParamId, true);

      if (movement.x > 0f && !IsFacingRight()) {
        FlipTransform();
      } else if (movement.x < 0f && IsFacingRight()) {
        FlipTransform();
      }
    }

    Move(movement);
  }

  private void StopMoving() {
    SetupMovement(Vector2.zero);
  }

  private void Panic() {
    // Flees for 0.1 to 1 second, away from the current facing.
    _fleePanicStopTime = Time.time + Random.Range(0.1f, 1f);
    _fleePanicRight = !IsFacingRight();
  }

  private void SetupIdle() {
    // Example: at t=20 with rolls 3 and 2, it walks until 23, stands until 25, then picks a new
    // direction.
    _idleTime = Time.time + Random.Range(1f, 4f);
    _stopIdleTime = _idleTime + Random.Range(2f, 3f);
  }

  protected override void SetupAnimatorParameterIDs() {
    // Any parameter the animator lacks leaves its id at zero.
    foreach (AnimatorControllerParameter parameter in _animator.parameters) {
      switch (parameter.name) {
        case "horizontalInput":
          _horizontalInputParamId = parameter.nameHash;
          break;
        case "attack":
          _attackParamId = parameter.nameHash;
          break;
      }
    }
  }

  public override void Custom(int mode) {
    // Random.Range with ints excludes the upper bound, so the suffix is 1 or 2.
    if (mode == 1) {
      SoundManager.Instance.PlayGameSoundEffect(
        SoundCache.Instance.GetClip("Tatooine/enemy_gamorrean_attack_" + Random.Range(1, 3))
      );
    } else if (mode == 2) {
      // Re-facing mid-swing keeps the hit box pointed at a player who moved behind the guard.
      FacePlayer();
    } else if (mode == 3) {
      isAttacking = false;
    }
  }

  protected override void PlayDeathRattle() {
    SoundManager.Instance.PlayGameSoundEffect(SoundCache.Instance.GetClip("Tatooine/enemy_gamorrean_death"));
  }

  public override void Attack(AttackMode mode) {
    if (_player == null) {
      return;
    }

    int layerMask = 1 << LayerManager.Player;

    Collider2D hit = null;

    // Box reaches 2 units ahead and 0.5 above and below the guard's position.
    if (IsFacingRight()) {
      hit = Physics2D.OverlapArea(
        new Vector2(enemyTile.transform.position.x + 2f, enemyTile.transform.position.y + 0.5f),
        new Vector2(enemyTile.transform.position.x, enemyTile.transform.position.y - 0.5f),
        layerMask
      );
    } else {
      hit = Physics2D.OverlapArea(
        new Vector2(enemyTile.transform.position.x - 2f, enemyTile.transform.position.y + 0.5f),
        new Vector2(enemyTile.transform.position.x, enemyTile.transform.position.y - 0.5f),
        layerMask
      );
    }

    if (hit) {
      _misses = 0;

      GameplayController.Instance.player.swapController.playerMovement.HandleHit(1);

      // Knocks the player 4 sideways in the facing direction and 0.2 upward.
      GameplayController.Instance.player.swapController.playerMovement.Knock(
        new Vector2(Mathf.Sign(enemyTile.transform.localScale.x) * 4f, 0.2f),
        0.1f
      );
    } else {
      _misses++;

      // The sixth miss in a row resets the count and forces a half-second flee in a random
      // direction.
      if (_misses > 5) {
        _misses = 0;

        _fleePanicRight = Random.Range(0, 2) == 0;
        _fleePanicStopTime = Time.time + 0.5f;
      }
    }
  }
}
