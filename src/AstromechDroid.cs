/*
 * Runs a melee droid enemy frame by frame. A throttled edge scan comes first, then a timed
 * flee-panic that overrides everything else. Within aggro range the droid closes on the player and
 * attacks; otherwise it wanders on randomized idle timers. Direction changes requested through
 * SetupMovement are deferred to a turn animation, and animation events arriving in Custom finish
 * the turn, end the attack, flip the sprite and play the attack sound. Attack checks a box in
 * front of the droid, and more than five consecutive misses force a short flee in a random
 * direction.
 */
using UnityEngine;

[System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "UseStringInterpolation")]
public sealed class AstromechDroid : EnemyController {
  /// <summary>
  /// Seconds between edge scans; the passive wall branch resets the timer so the following frame
  /// rescans at once.
  /// </summary>
  private const float PassiveEdgeBrainUpdateInterval = 1f;

  /// <summary>
  /// Aggro and horizontal attack checks use horizontal distance only; the vertical distance is
  /// tested separately, and only inside attack range.
  /// </summary>
  private const float AggroDistance = 6f;
  private const float HorizontalAttackDistance = 1.5f;
  private const float VerticalAttackDistance = 1f;

  private int _horizontalInputParamId;
  private int _turningParamId;
  private int _attackParamId;

  private EdgeDetect _edgeBrain;
  private float _edgeBrainUpdateTime;
  private float _idleTime;
  private float _stopIdleTime;

  /// <summary>
  /// While Time.time is below this, Update only keeps running toward _fleePanicRight (unless
  /// mid-attack) and skips every other decision.
  /// </summary>
  private float _fleePanicStopTime;
  private bool _fleePanicRight;

  /// <summary>
  /// Consecutive attacks that found no player; a hit resets it to zero.
  /// </summary>
  private int _misses;
  private bool _stranded;

  /// <summary>
  /// Movement held back while the turn animation plays and replayed by Custom(4) once the turn
  /// ends.
  /// </summary>
  private Vector2 _nextMovement;

  public AstromechDroid() {
    _edgeBrain = new EdgeDetect();
  }

  /// <summary>
  /// Attack and turn state live in animator booleans, so animation transitions and events can read
  /// and clear them too.
  /// </summary>
  private bool isAttacking {
    get { return _animator.GetBool(_attackParamId); }
    set { _animator.SetBool(_attackParamId, value); }
  }

  private bool isTurning {
    get { return _animator.GetBool(_turningParamId); }
    set { _animator.SetBool(_turningParamId, value); }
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

    // Ground and destructible layers count as safe footing, while hazards, liquids and other
    // enemies are avoided, checked 1.25 units ahead.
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

    // Stranded status is refreshed only on these scans, so between scans it can lag up to one
    // interval.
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

    // Example: with the player 4 units to the side the droid aggroes and walks toward them; at 1
    // unit it stops and checks the vertical gap.
    if (totalDistance < AggroDistance) {
      if (!isAggro) {
        isAggro = true;
        SoundManager.Instance.PlayGameSoundEffect(SoundCache.Instance.GetClip("Deathstar/astromech_aggro"));
      }

      if (totalDistance < HorizontalAttackDistance) {
        StopMoving();

        float deltaY = Mathf.Abs(
          GameplayController.Instance.player.transform.position.y - enemyTile.transform.position.y
        );

        // If the droid faces away, this frame only starts a turn; the attack flag is set on a
        // later frame, once the turn has finished.
        if (deltaY < VerticalAttackDistance && !isAttacking) {
          if (!IsFacingPlayer()) {
            TurnAround(Vector2.zero);
          } else {
            isAttacking = true;
          }
        } else if (_edgeBrain.ShouldPanic()) {
          Panic();
        }
      } else if (_edgeBrain.ShouldPanic()) {
        Panic();
      } else if (_stranded) {
        StopMoving();
      } else if (!isAttacking) {
        if (!IsFacingPlayer()) {
          TurnAround(Vector2.zero);
        } else if (!_edgeBrain.IsSafe() || _edgeBrain.DidContactWall() || _edgeBrain.IsFacingNearWall()) {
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
        // Reverses at an edge or wall and zeroes the scan timer so the new heading is checked on
        // the next frame.
        SetupMovement(new Vector2(IsFacingRight() ? -1f : 1f, 0f));
        _edgeBrainUpdateTime = Time.time;
      } else {
        SetupMovement(new Vector2(IsFacingRight() ? 1f : -1f, 0f));
      }
    }
  }

  private void SetupMovement(Vector2 movement) {
    // While a turn is playing or no horizontal input is requested, input is cleared but Move still
    // receives the vector.
    if (isTurning || Mathf.Approximately(movement.x, 0f)) {
      enemyTile.movementController.haxis = 0f;
      _animator.SetBool(_horizontalInputParamId, false);
    } else {
      // A request opposite to the current facing starts a turn and returns before Move, so no step
      // is taken until Custom(4) replays it.
      if (movement.x > 0f && !IsFacingRight()) {
        TurnAround(movement);
        return;
      }

      if (movement.x < 0f && IsFacingRight()) {
        TurnAround(movement);
        return;
      }

      // haxis is 1 for either direction; the signed direction reaches the base class only through
      // Move.
      enemyTile.movementController.haxis = 1f;
      _animator.SetBool(_horizontalInputParamId, true);
    }

    Move(movement);
  }

  private void TurnAround(Vector2 nextMovement) {
    _nextMovement = nextMovement;
    isTurning = true;
  }

  private void StopMoving() {
    SetupMovement(Vector2.zero);
  }

  private void Panic() {
    // Flees for 0.1 to 1 second, running opposite to the current facing.
    _fleePanicStopTime = Time.time + Random.Range(0.1f, 1f);
    _fleePanicRight = !IsFacingRight();
  }

  private void SetupIdle() {
    // Example: called at t=10 with rolls 2 and 2.5, the droid walks until 12, stands until 14.5,
    // then turns a new way.
    _idleTime = Time.time + Random.Range(1f, 4f);
    _stopIdleTime = _idleTime + Random.Range(2f, 3f);
  }

  protected override void SetupAnimatorParameterIDs() {
    // Parameters that the animator lacks leave their id at zero.
    foreach (AnimatorControllerParameter parameter in _animator.parameters) {
      switch (parameter.name) {
        case "horizontalInput":
          _horizontalInputParamId = parameter.nameHash;
          break;
        case "turning":
          _turningParamId = parameter.nameHash;
          break;
        case "attack":
          _attackParamId = parameter.nameHash;
          break;
      }
    }
  }

  /// <summary>
  /// Mode 3 flips the sprite before mode 4 clears the turn, so the replayed movement already
  /// matches the new facing and does not start another turn.
  /// </summary>
  public override void Custom(int mode) {
    if (mode == 1) {
      SoundManager.Instance.PlayGameSoundEffect(SoundCache.Instance.GetClip("Deathstar/astromech_shockattack"));
    } else if (mode == 2) {
      isAttacking = false;
    } else if (mode == 3) {
      FlipTransform();
    } else if (mode == 4) {
      isTurning = false;
      SetupMovement(_nextMovement);
    }
  }

  protected override void PlayDeathRattle() {
    SoundManager.Instance.PlayGameSoundEffect(SoundCache.Instance.GetClip("Deathstar/astromech_abouttodie"));
  }

  public override void Attack(AttackMode mode) {
    if (_player == null) {
      return;
    }

    int layerMask = 1 << LayerManager.Player;

    Collider2D hit = null;

    // Hit box reaches 2 units ahead of the droid and spans 0.25 above and below its position.
    if (IsFacingRight()) {
      hit = Physics2D.OverlapArea(
        new Vector2(enemyTile.transform.position.x + 2, enemyTile.transform.position.y + 0.25f),
        new Vector2(enemyTile.transform.position.x, enemyTile.transform.position.y - 0.25f),
        layerMask
      );
    } else {
      hit = Physics2D.OverlapArea(
        new Vector2(enemyTile.transform.position.x - 2, enemyTile.transform.position.y + 0.25f),
        new Vector2(enemyTile.transform.position.x, enemyTile.transform.position.y - 0.25f),
        layerMask
      );
    }

    if (hit) {
      _misses = 0;

      GameplayController.Instance.player.swapController.playerMovement.HandleHit(1);

      // Knockback direction comes from the sign of the droid's scale, pushing the player the way
      // the droid faces.
      GameplayController.Instance.player.swapController.playerMovement.Knock(
        new Vector2(Mathf.Sign(enemyTile.transform.localScale.x) * 0.2f, 0f),
        0.05f
      );
    } else {
      _misses++;

      // The sixth consecutive miss resets the count and forces a half-second flee in a random
      // direction.
      if (_misses > 5) {
        _misses = 0;

        _fleePanicRight = Random.Range(0, 2) == 0;
        _fleePanicStopTime = Time.time + 0.5f;
      }
    }
  }
}
