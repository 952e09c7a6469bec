/*
 * Melee enemy AI that chooses each frame between wandering, chasing, attacking and panicked
 * fleeing. An EdgeDetect probe, refreshed on a timer, reports unsafe footing, walls, stranding and
 * when to panic. Update combines it with the player's horizontal distance, and SetupMovement turns
 * the chosen direction into movement input, animator state and facing. Starting an attack only
 * sets an animator flag. Attack runs the hit test, and Custom plays sounds, faces the player and
 * clears the flags, so the attack state lasts until Custom(3) is called.
 */
using UnityEngine;
using ObberioVoxels;

public sealed class Wampa : EnemyController {
    /// <summary>
    /// Seconds between EdgeDetect refreshes; the wander branch can force an earlier refresh by
    /// resetting _edgeBrainUpdateTime.
    /// </summary>
    const float PassiveEdgeBrainUpdateInterval = 1;
    const float AggroDistance = 7f;
    const float HorizontalAttackDistance = 2f;
    const float VerticalAttackDistance = 1.5f;
    
    int _horizontalInputParamId;
    int _attackParamId;
    int _roarParamId;

    float _roarStartTime;  
    const float _RoarDuration = 1.5f;
    const float _RoarProbability = 0.10f;
    const float _RoarDelay = 5f;

    bool _idle = false;
    /// <summary>
    /// Wander cycle: before _idleTime it walks, between _idleTime and _stopIdleTime it stands, and
    /// after _stopIdleTime SetupIdle starts a new cycle in a random direction.
    /// </summary>
    float _idleTime = 0f;
    float _stopIdleTime = 0f;

    /// <summary>
    /// Until Time.time passes this value, Update only runs toward _fleePanicRight and skips every
    /// later decision.
    /// </summary>
    float _fleePanicStopTime = 0f;
    bool _fleePanicRight = false;
    
    /// <summary>
    /// Counts consecutive Attack calls that found no player; more than five starts a short flee in
    /// a random direction.
    /// </summary>
    int _misses = 0;
    bool _stranded = false;
    
    EdgeDetect _edgeBrain = new EdgeDetect();
    float _edgeBrainUpdateTime;

    /// <summary>
    /// The attack state lives in the animator bool, so it stays true until Custom(3) clears it.
    /// </summary>
    private bool isAttacking {
        get { return _animator.GetBool(_attackParamId); }
        set { _animator.SetBool(_attackParamId, value); }
    }

    private bool isRoaring {
        get { return _animator.GetBool(_roarParamId); }
        set { _animator.SetBool(_roarParamId, value); }
    }

    private bool isAggro {
        get { return _aggro; }
        set { _aggro = value; }
    }

    public override void Initialize(EnemyTileT1 enemyTile, Animator animator, PlayerController player) {
        base.Initialize(enemyTile, animator, player);

        _playerCheckInterval = 0;
        _playerCheckRangeSquared = 0;

        enemyTile.controller.boxCollider.size = new Vector2(2f, 2f);
        enemyTile.controller.boxCollider.offset = new Vector2(0.5f, 0.5f);
        enemyTile.controller.skinWidth = 0.3f;
        
        StopMoving();

        SetupIdle();
        isAggro = false;
        _playerCheckInterval = 0f;
        
        _fleePanicStopTime = 0;
        
        _misses = 0;
                
        // EdgeDetect receives both attack distances and two layer masks: one of ground and
        // destructible layers, and one of hazard, liquid and enemy layers.
        _edgeBrain.Init(this, enemyTile.controller, HorizontalAttackDistance, 0.75f,
            LayerMask.GetMask(LayerManager.GroundLayerName, LayerManager.DestructibleLayerName),
            LayerMask.GetMask(LayerManager.HazardLayerName, LayerManager.LiquidLayerName, LayerManager.EnemyLayerName),
            VerticalAttackDistance);
    }
    
    public override void Update() {
        if (Time.time > _edgeBrainUpdateTime) {
            _edgeBrain.Update();
            _stranded = _edgeBrain.CheckStranded();
            _edgeBrainUpdateTime = Time.time + PassiveEdgeBrainUpdateInterval;
        }
        
        // A flee in progress overrides chasing and attacking; while an attack is playing, no new
        // movement is set during the flee.
        if (_fleePanicStopTime > Time.time) {
            if (!isAttacking) {
                SetupMovement(new Vector2(_fleePanicRight ? 1f : -1f, 0f));
            }
            return;
        }
        
        var deltaX = GameplayController.Instance.player.transform.position.x - enemyTile.transform.position.x;
        var absDistance = Mathf.Abs(deltaX);
        if (absDistance < AggroDistance) {
            if (!isAggro) {
                isAggro = true;
                PlaySound("aggro");
            }
            
            // When the player is close enough horizontally, it stops and attacks only if the
            // player is also within VerticalAttackDistance. For example, a player 1 unit across
            // but 2 units above is never attacked and may trigger a panic instead.
            if (absDistance < HorizontalAttackDistance) {
                StopMoving();

                var deltaY = Mathf.Abs(GameplayController.Instance.player.transform.position.y - enemyTile.transform.position.y);
                if (deltaY < VerticalAttackDistance && !isAttacking) {
                    FacePlayer();
                    isAttacking = true;
                } else if (_edgeBrain.ShouldPanic()) {
                    Panic();
                }
            } else {
                if (_edgeBrain.ShouldPanic()) {
                    Panic();
                } else if (_stranded) {
                    StopMoving();
                } else if (!isAttacking) {
                    FacePlayer();
                    // Chasing halts at unsafe ground or a wall rather than walking off it or into
                    // it.
                    if (!_edgeBrain.IsSafe() || _edgeBrain.DidContactWall() || _edgeBrain.IsFacingNearWall()) {
                        StopMoving();
                    } else {
                        SetupMovement(new Vector2(Mathf.Sign(deltaX), 0f));
                    } 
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
            } else {
                 if (Time.time > _stopIdleTime) {
                     SetupIdle();
                     // Mathf.Sign of a random value picks left or right; Sign(0) is 1, so a zero
                     // counts as right.
                     SetupMovement(new Vector2(Mathf.Sign(Random.Range(-1f, 1f)), 0f));
                 } else if (Time.time > _idleTime) {
                     StopMoving();
                 } else {
                     if (!_edgeBrain.IsSafe() || _edgeBrain.DidContactWall() || _edgeBrain.IsFacingNearWall()) {
                         // During the walk phase, danger ahead turns it round and forces an
                         // EdgeDetect refresh on the next frame, so the new direction is checked
                         // at once.
                         SetupMovement(new Vector2(IsFacingRight() ? -1f : 1f, 0f));
                         _edgeBrainUpdateTime = Time.time;
                     } else {
                         SetupMovement(new Vector2(IsFacingRight() ? 1f : -1f, 0f));
                     }
                 }
            }
        }
    }

    void SetupMovement(Vector2 movement) {
        // A zero x clears the input and the walking animation; any non-zero x sets full input and
        // flips the transform to face that way, so callers only need the sign.
        if (Mathf.Approximately(movement.x, 0f)) {
            enemyTile.movementController.haxis = 0;    
            _animator.SetBool(_horizontalInputParamId, false);
        } else {
            enemyTile.movementController.haxis = 1;
            _animator.SetBool(_horizontalInputParamId, true);
            if (movement.x > 0 && !IsFacingRight()) {
                FlipTransform();
            } else if (movement.x < 0 && IsFacingRight()) {
                FlipTransform();
            }
        }

        Move(movement);
    }
    
    void StopMoving() {
        SetupMovement(Vector2.zero);
    }

    void Panic() {
        // Flees away from its current facing for a random span of at most one second, starting
        // now.
        _fleePanicStopTime = Time.time + Random.Range(_RoarProbability, 1f);
        _fleePanicRight = !IsFacingRight();
    }

    void SetupIdle() {
        // Example: at Time.time 10, rolls of 2 and 2.5 give walking until 12 and standing until
        // 14.5.
        _idleTime = Time.time + Random.Range(1f, 4f);
        _stopIdleTime = _idleTime + Random.Range(2f, 3f);
    }

    protected override void SetupAnimatorParameterIDs() {
        foreach (AnimatorControllerParameter param in _animator.parameters) {
            switch (param.name) {
                case "horizontalInput": _horizontalInputParamId = param.nameHash; break;
                case "attack": _attackParamId = param.nameHash; break;
                case "roar": _roarParamId = param.nameHash; break;
            }
        }
    }

    protected override void PlayDeathRattle() {
        PlaySound("death");
    }

    void TryRoar() {
        if (_roarStartTime + _RoarDelay < Time.time && !isAttacking) {
            DoRoar();
            _roarStartTime = Time.time;
        }
    }

    void DoRoar() {
        StopMoving();
        isRoaring = true;
        
        _animator.SetBool(_roarParamId, true);
        PlaySound("aggro");
    }

    void PlaySound(string soundName) {
        SoundManager.Instance.PlayGameSoundEffect(SoundCache.Instance.GetClip("Hoth/EchoBase/enemy_wampa_" + soundName));
    }
    
    public override void Attack(EnemyController.AttackMode mode) {
        if (_player == null) {
            return; //e.g. If Player is dead. No-op
        }

        int playerMask = 1 << LayerManager.Player;  
        
        //do a really basic check to see if there's anything in the direction we're facing
        Collider2D collider = null;
        if (IsFacingRight()) {
            // The hit box spans 2 units ahead, from 1 below to 1.5 above the Wampa's position, and
            // checks the player layer only.
            collider = Physics2D.OverlapArea(new Vector2(enemyTile.transform.position.x + 2, enemyTile.transform.position.y + 1.5f), 
                                             new Vector2(enemyTile.transform.position.x    , enemyTile.transform.position.y - 1   ), playerMask);
        }else{
            collider = Physics2D.OverlapArea(new Vector2(enemyTile.transform.position.x - 2, enemyTile.transform.position.y + 1.5f), 
                                             new Vector2(enemyTile.transform.position.x    , enemyTile.transform.position.y - 1   ), playerMask);
        }
        
        if (collider) {
            //handle player hit!
            GameplayController.Instance.player.swapController.playerMovement.HandleHit(1);
            // The knockback direction is the sign of the tile's x scale, with 0.5 across and 0.1
            // up.
            GameplayController.Instance.player.swapController.playerMovement.Knock(new Vector2(Mathf.Sign(enemyTile.transform.localScale.x) * .5f, .1f), .05f);
            _misses = 0;
        } else {
            _misses += 1;
        }

        // Example: a sixth miss in a row resets the count and sends it fleeing a random way for
        // half a second, while any hit resets the count to zero.
        if (_misses > 5) {
            _misses = 0;
            _fleePanicRight = Random.Range(0, 2) == 0;
            _fleePanicStopTime = Time.time + 0.5f;
        }
    }
    
    public override void Custom(int mode) {
        switch (mode) {
            case 1: //attack
                // Plays attack_1 or attack_2, because the int overload of Random.Range excludes
                // its upper bound.
                PlaySound("attack_" + Random.Range(1, 3));
                break;
            case 2: //face player
                FacePlayer();
                break;
            case 3: //reset attack
                isAttacking = false;
                break;
            case 4: //reset roar
                isRoaring = false;
                break;
            default:
                break;
        }
    }
}
