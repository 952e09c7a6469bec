/*
 * Drives a hovering bike enemy. When the player comes within range horizontally, it switches off
 * gravity and flies forward in its facing direction at a fixed speed. A throttled downward raycast
 * plus a bouncing term keeps it near a target height above solid tiles. Out of range, it clears
 * its animator flags and restores gravity. Turns are requested by setting the turning flag, which
 * suspends all movement until the Custom animation events flip the sprite and clear it. Attacks
 * spawn a pooled bolt that flies straight ahead.
 */
using UnityEngine;

using System;

public class BikeTrooper : EnemyController {
  #region Variables

  /// <summary>
  /// Muzzle offset from the bike's position; Sign(localScale.x) mirrors the x part with facing, and
  /// the y part is fixed.
  /// </summary>
  protected float _blasterOffsetX = 1.4f / 1.3f;
  private float _blasterOffsetY = -0.2f / 0.65f;

  private Transform _transform;
  private float _flipTime;
  private const float _FlipReset = 1.0f;
  /// <summary>
  /// Both ranges are compared with the squared horizontal distance, so 30 and 80 correspond to
  /// about 5.5 and 8.9 units.
  /// </summary>
  private const float _CircleRange = 30f;
  private const float _AggroRange = 80f;
  private float _fireSpeed;
  private float _moveSpeed;
  private float _horizontalDistanceToPlayer = 0;

  /// <summary>
  /// With desired height 1 and delta 0.1, no height correction applies between 0.9 and 1.1.
  /// </summary>
  private float _desiredFloatHeight = 1;
  private float _hoverDelta = 0.1f;
  private float _currentFloatHeight = 0;
  /// <summary>
  /// The ground raycast runs at most every 0.5 s, so between casts the bike corrects against a
  /// stale height.
  /// </summary>
  private float _lastRayCastCheckTime = 0;
  private const float _RayCastCheckDelay = 0.5f;

  private int _horizontalInputParamId;
  private int _attackParamId;
  private int _turningParamId;

  private bool _isAggro = false;

  private string soundFileRoot = "Endor/enemy_biketrpr";

  #endregion

  #region Properties

  private bool _isAttacking {
    get { return _animator.GetBool(_attackParamId); }
    set { _animator.SetBool(_attackParamId, value); }
  }

  private bool _isMoving {
    get { return _animator.GetBool(_horizontalInputParamId); }
    set { _animator.SetBool(_horizontalInputParamId, value); }
  }

  private bool _isTurning {
    get { return _animator.GetBool(_turningParamId); }
    set { _animator.SetBool(_turningParamId, value); }
  }
  #endregion

  #region EnemyController Methods
  public override void Initialize(EnemyTileT1 enemyTile, Animator animator, PlayerController player) {
    base.Initialize(enemyTile, animator, player);

    _moveSpeed = 5.0f;
    this.enemyTile.movementController.movement.runSpeed = _moveSpeed;
    _fireSpeed = 20.0f;
    _isAggro = false;
    _isMoving = false;
    _isAttacking = false;
    _isTurning = false;
  }

  public override void Update() {
    base.Update();
    if (_player == null) {
      return;
    }

    // Squared value: a 7-unit gap gives 49, inside aggro range (80) and outside circle range (30).
    _horizontalDistanceToPlayer = Mathf.Pow(enemyTile.transform.position.x - _player.transform.position.x, 2);

    // The first frame in range only runs setup; chasing starts on the next frame.
    if (_horizontalDistanceToPlayer < _AggroRange) {
      if (!_isAggro) {
        DoAggroSetup();
      } else {
        DoChasePlayer();
      }
    } else {
      // Leaving range clears aggro, attack and movement flags and restores gravity to -30 so the
      // bike drops.
      SetMoveAttackAndAggroParams(false);
      StopHover();
    }
  }

  /// <summary>
  /// Sets aggro, attack and movement flags all true, so the attack animation runs for as long as
  /// the bike stays aggroed.
  /// </summary>
  private void DoAggroSetup() {
    // Actives hover movement through move vector and
    // negligible gravity
    enemyTile.movementController.movement.gravity = 0f;

    // play aggro sound
    PlaySound("aggro");

    // face player
    if (!CheckIsFacingPlayer() && !_isTurning) {
      // CheckIsFacingPlayer needs the player more than 2 units ahead, so a player within 2 units
      // also triggers a turn.
      _isTurning = true;
    }

    SetMoveAttackAndAggroParams();
  }

  /// <summary>
  /// Sends the vector to Move and also moves the controller directly by one frame's worth of it.
  /// </summary>
  private void DoMove(Vector3 moveVector) {
    Move(new Vector2(moveVector.x, moveVector.y));
    enemyTile.controller.move(moveVector * Time.deltaTime);
  }

  private void DetectEdges(CharacterController2D controller) {
    // Touching a wall on either side starts a turn.
    if (controller.collisionState.left || controller.collisionState.right) {
      if (!_isTurning) {
        _isTurning = true;
      }
    }
  }

  private void DoChasePlayer() {
    // flip if outside of circle range
    if (_horizontalDistanceToPlayer > _CircleRange && _flipTime + _FlipReset < Time.time && !IsFacingPlayer()) {
      if (!_isTurning) {
        _isTurning = true;
      }

      _flipTime = Time.time;
    }

    // set height with distance delay check
    if (_lastRayCastCheckTime + _RayCastCheckDelay < Time.time) {
      _currentFloatHeight = GetCurrentHeight(enemyTile.transform.position);
      _lastRayCastCheckTime = Time.time;
    }

    // Horizontal speed 5 toward the current facing, plus the vertical hover term.
    Vector3 moveVector = Vector3.zero;

    // HORIZONTAL CONTROL
    moveVector = (IsFacingRight() ? Vector2.right : Vector2.left) * _moveSpeed;

    // VERTICAL CONTROL
    moveVector += CalculateUpHoverVector(_currentFloatHeight, _desiredFloatHeight, _hoverDelta);

    // While turning no movement is applied, so with gravity off the bike holds its position until
    // the turn ends.
    if (!_isTurning) {
      DoMove(moveVector);
      DetectEdges(enemyTile.controller);
    }
  }

  private Vector3 CalculateUpHoverVector(float currentFloatHeight, float desiredFloatHeight, float hoverDelta, float bounceTime = 6) {
    Vector3 upControl = Vector3.zero;

    // With hoverDelta 0.1, cos(6t) exceeds ±0.1 most of the time, so the wobble mostly alternates
    // between 0.1 up and 0.1 down about once a second.
    float cosTime = Mathf.Cos(Time.time * bounceTime); // 'bounce time'
    Vector3 bounceLimit = Vector3.up * Mathf.Clamp(cosTime, -hoverDelta, hoverDelta);

    upControl += CalculateUpHoverCorrection(currentFloatHeight, desiredFloatHeight, hoverDelta);
    upControl += bounceLimit;

    return upControl;
  }

  private void StopHover() {
    Move(Vector3.zero);
    enemyTile.movementController.movement.gravity = -30f;
  }

  private Vector3 CalculateUpHoverCorrection(
    float currentFloatHeight,
    float desiredFloatHeight,
    float hoverDelta,
    float _correctionSpeed = 0.5f
  ) {
    float upCorrectionForce = _correctionSpeed;
    float correctionHeightMax = desiredFloatHeight + (desiredFloatHeight * hoverDelta);
    // Band is desired ± desired × hoverDelta; inside it the correction is zero.
    float correctionHeightMin = desiredFloatHeight - (desiredFloatHeight * hoverDelta);
    // Speed grows with the height error: at height 0.5 it is 0.5 + |0.5 − 1| = 1 upward; at 3 it
    // is 2.5 downward.
    float upCorrectionForceWithDelta = upCorrectionForce + Mathf.Abs(currentFloatHeight - desiredFloatHeight);
    Vector3 upCorrection = Vector3.zero;
    if (currentFloatHeight < correctionHeightMin) {
      upCorrection += Vector3.up * upCorrectionForceWithDelta;
    } else if (currentFloatHeight > correctionHeightMax) {
      upCorrection += Vector3.down * upCorrectionForceWithDelta;
    }
    return upCorrection;
  }

  private float GetCurrentHeight(Vector3 source, float heightCheck = 5f) {
    LayerMask layerMask = LayerManager.InanimateSolidTileMask;
    RaycastHit2D rayCastResults = Physics2D.Raycast(source, Vector2.down, heightCheck, layerMask);
    // If no solid tile lies within 5 units below, it reports 5, which pushes the bike down at 0.5
    // + 4 = 4.5.
    return rayCastResults
      ? rayCastResults.distance
      : heightCheck;
  }

  /// <summary>
  /// All three flags always take the same value.
  /// </summary>
  private void SetMoveAttackAndAggroParams(bool setValue = true) {
    _isAggro = setValue;
    _isAttacking = setValue;
    _isMoving = setValue;
  }

  protected override void SetupAnimatorParameterIDs() {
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
  #endregion

  #region Utility

  protected void PlaySound(string soundType) {
    SoundManager.Instance.PlayGameSoundEffect(
      SoundCache.Instance.GetClip(soundFileRoot + "_" + soundType)
    );
  }

  private bool CheckIsFacingPlayer() {
    if (enemyTile == null || _player == null) {
      return false;
    }

    float checkMinimumDistance = 2f;

    Transform selfTransform = enemyTile.transform;
    Transform playerTransform = _player.transform;
    // Uses local positions and needs more than 2 units of lead in the facing direction; within 2
    // units it reports false either way.
    float diffX = playerTransform.localPosition.x - selfTransform.localPosition.x;
    return (selfTransform.localScale.x > 0 && diffX > checkMinimumDistance) ||
      (selfTransform.localScale.x < 0 && diffX < -checkMinimumDistance);
  }

  #endregion

  #region Implemented

  protected override void PlayDeathRattle() {
    PlaySound("death");
  }

  public override void Attack(EnemyController.AttackMode mode) {
    if (_player == null) {
      return;
    }

    FireBlaster();
  }

  // Uses the mode integer to run between different animation modes
  public override void Custom(int mode) {
    switch (mode) {
      case 1: // flip character to other direction
        FlipTransform();
        break;

      case 2: // stop turning and moving
        _isTurning = false;
        _isMoving = false;
        break;
    }
  }
  protected virtual void FireBlaster() {
    Transform transform = enemyTile.transform;

    BlasterBolt bolt = GameplayPool.Instance.SpawnBolt();

    // The spawn point is set in local space, while the target below is built from world position.
    bolt.transform.localPosition = transform.localPosition + new Vector3(
      _blasterOffsetX * Mathf.Sign(transform.localScale.x),
      _blasterOffsetY,
      0f
    );

    // Aims 50 units straight ahead along the facing, so bolts never track the player's height.
    bolt.FireStraight(
      bolt.transform.localPosition,
      IsFacingRight() ? transform.position + Vector3.right * 50f : transform.position + Vector3.left * 50f,
      this,
      _fireSpeed
    );

    PlaySound("attack_" + UnityEngine.Random.Range(1, 2));
  }
  #endregion
}
