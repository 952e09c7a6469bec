/*
 * Small enemy that alternates slow creeping with noisy bursts of scurrying on a random timer, and
 * hands edge avoidance and close-range attacks to reusable behaviour objects. Initialize
 * configures EdgeFlip, IntervalFlip and AttackWithinRange with this enemy, its character
 * controller, its animator and its parameter ids. Update drives the scurry cycle, runs EdgeFlip
 * only when no attack is in progress, and then updates the attack behaviour.
 */
using UnityEngine;

public sealed class WompRat : EnemyController {
    int _horizontalInputParamId;
    int _attackParamId;
    int _scurryingParamId;
    
    /// <summary>
    /// Scurry cycle: before _scurryTime it creeps at half input, from then until _stopScurryTime it
    /// scurries at full input, and after that SetupScurry restarts the cycle.
    /// </summary>
    float _scurryTime;
    float _stopScurryTime;

    EdgeFlip _edgeFlip = new EdgeFlip();
    IntervalFlip _intervalFlip = new IntervalFlip();
    AttackWithinRange _attackWithinRange = new AttackWithinRange();

    public override void Initialize(EnemyTileT1 enemyTile, Animator animator, PlayerController player) {
        base.Initialize(enemyTile, animator, player);

        SetupScurry();

        _playerCheckInterval = 1f;
        _playerCheckRangeSquared = 3f;

        _edgeFlip.enemyController = this;
        _edgeFlip.characterController = enemyTile.controller;
        _edgeFlip.animator = _animator;
        _edgeFlip.horizontalInputParamId = _horizontalInputParamId;
        _edgeFlip.avoidDropsFurtherThan = 3f; 
        _edgeFlip.avoidLayers = LayerMask.GetMask(LayerManager.HazardLayerName, LayerManager.LiquidLayerName);
        _edgeFlip.safeLayers = LayerMask.GetMask(LayerManager.GroundLayerName);

        _intervalFlip.enemyController = this;
        _intervalFlip.characterController = enemyTile.controller;
        _intervalFlip.animator = _animator;
        _intervalFlip.horizontalInputParamId = _horizontalInputParamId;
        _intervalFlip.flipInterval = 2f;

        _attackWithinRange.enemyController = this;
        _attackWithinRange.characterController = enemyTile.controller;
        _attackWithinRange.animator = _animator;
        _attackWithinRange.attackingParamId = _attackParamId;
        _attackWithinRange.horizontalInputParamId = _horizontalInputParamId;
    }

    public override void Update() {
        base.Update();

        if (Time.time < _scurryTime) {
            enemyTile.movementController.haxis = 0.5f;
        } else if (Time.time >= _scurryTime) {
            if (Time.time > _stopScurryTime) {                
                // Clearing the flag here lets the next burst play its sound again.
                _animator.SetBool(_scurryingParamId, false);
                SetupScurry();
            } else if (!_animator.GetBool(_scurryingParamId)) {
                SoundManager.Instance.PlayGameSoundEffect(SoundCache.Instance.GetClip("Tatooine/enemy_womprat_aggro"));
                _animator.SetBool(_scurryingParamId, true);
                enemyTile.movementController.haxis = 1f;    
            }
        }

        // EdgeFlip sees the attack state left by the previous frame's AttackWithinRange update,
        // because that update runs after this check.
        if (!_attackWithinRange.isAttacking) {
            _edgeFlip.Update();
        }
        _attackWithinRange.Update();
    }

    protected override void SetupAnimatorParameterIDs() {
        foreach (AnimatorControllerParameter param in _animator.parameters) {
            switch (param.name) {
                case "horizontalInput": _horizontalInputParamId = param.nameHash; break;
                case "attack": _attackParamId = param.nameHash; break;
                case "scurrying": _scurryingParamId = param.nameHash; break;
            }
        }
    }

    protected override void PlayDeathRattle() {
        SoundManager.Instance.PlayGameSoundEffect(SoundCache.Instance.GetClip("Tatooine/enemy_womprat_death"));
    }

    void SetupScurry() {
        // Example: at Time.time 5, rolls of 1 and 1.5 give creeping until 6 and scurrying until
        // 7.5.
        _scurryTime = Time.time + Random.Range(0.1f, 3f);
        _stopScurryTime = _scurryTime + Random.Range(0.5f, 2f);
    }

    public override void Attack(EnemyController.AttackMode mode) {
        // With no player reference the call does nothing, not even the sound.
        if (_player == null) {
            return; //e.g. If Player is dead. No-op
        }

        int playerMask = 1 << LayerManager.Player;  
        
        //do a really basic check to see if there's anything in the direction we're facing
        Collider2D collider = null;
        if (IsFacingRight()) {
            // The hit box reaches 1 unit ahead and 1 unit above and below the rat's position, and
            // checks the player layer only.
            collider = Physics2D.OverlapArea(new Vector2(enemyTile.transform.position.x + 1, enemyTile.transform.position.y + 1), 
                                             new Vector2(enemyTile.transform.position.x    , enemyTile.transform.position.y - 1), playerMask);
        }else{
            collider = Physics2D.OverlapArea(new Vector2(enemyTile.transform.position.x - 1, enemyTile.transform.position.y + 1), 
                                             new Vector2(enemyTile.transform.position.x    , enemyTile.transform.position.y - 1), playerMask);
        }
        
        if (collider) {
            //handle player hit!
            GameplayController.Instance.player.swapController.playerMovement.HandleHit(1);
        }

        // The attack sound plays whether or not the box found the player, picking variant 1 or 2
        // because the int overload of Random.Range excludes its upper bound.
        SoundManager.Instance.PlayGameSoundEffect(SoundCache.Instance.GetClip("Tatooine/enemy_womprat_attack_" + Random.Range(1, 3)));
    }
}
