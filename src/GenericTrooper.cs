using UnityEngine;

/// <summary>
/// A ranged trooper: patrols at a walk, turning at edges and hazards; with the hero in range it
/// stops, faces it and shoots aimed bolts, one per "Attack" event of its attack animation.
/// Subclasses set the muzzle offsets and the sound set.
/// </summary>
public class GenericTrooper : EnemyController
{
    /// <summary>
    /// Muzzle offset from the tile's pivot; x follows the facing.
    /// </summary>
    protected float _blasterOffsetX = 0.95f / 1.3f;
    protected float _blasterOffsetY = -0.1f / 0.65f;
    /// <summary>
    /// Sounds are soundFileRoot + "_" + aggro, attack_1, attack_2 or death.
    /// </summary>
    protected string soundFileRoot = "Deathstar/enemy_dstrpr";

    private int _horizontalInputParamId;
    private int _attackParamId;
    private int _aggroParamId;

    private readonly EdgeFlip _edgeFlip = new EdgeFlip();
    private readonly AttackWithinRange _attackWithinRange = new AttackWithinRange();

    public override void Initialize(EnemyTileT1 enemyTile, Animator animator, PlayerController player)
    {
        base.Initialize(enemyTile, animator, player);
        SetupSounds();

        _playerCheckInterval = 0.5f;
        // Fires at the hero within 6 units.
        _playerCheckRangeSquared = 36f;
        enemyTile.movementController.haxis = 0.5f;

        _edgeFlip.enemyController = this;
        _edgeFlip.characterController = enemyTile.controller;
        _edgeFlip.animator = _animator;
        _edgeFlip.horizontalInputParamId = _horizontalInputParamId;
        _edgeFlip.avoidLayers = LayerMask.GetMask(LayerManager.HazardLayerName, LayerManager.LiquidLayerName);
        _edgeFlip.safeLayers = LayerMask.GetMask(LayerManager.GroundLayerName, LayerManager.DestructibleLayerName);

        _attackWithinRange.enemyController = this;
        _attackWithinRange.characterController = enemyTile.controller;
        _attackWithinRange.animator = _animator;
        _attackWithinRange.aggroParamId = _aggroParamId;
        _attackWithinRange.attackingParamId = _attackParamId;
        _attackWithinRange.horizontalInputParamId = _horizontalInputParamId;
    }

    public override void Update()
    {
        base.Update();

        bool wasAttacking = _attackWithinRange.isAttacking;
        if (!wasAttacking)
        {
            _edgeFlip.Update();
        }
        _attackWithinRange.Update();
        if (!wasAttacking && _attackWithinRange.isAttacking)
        {
            PlaySound("aggro");
        }
    }

    protected virtual void SetupSounds()
    {
    }

    protected void PlaySound(string soundType)
    {
        SoundManager.Instance.PlayGameSoundEffect(SoundCache.Instance.GetClip(soundFileRoot + "_" + soundType));
    }

    protected override void SetupAnimatorParameterIDs()
    {
        _horizontalInputParamId = _attackParamId = _aggroParamId = 0;
        foreach (AnimatorControllerParameter parameter in _animator.parameters)
        {
            switch (parameter.name)
            {
                case "horizontalInput": _horizontalInputParamId = parameter.nameHash; break;
                case "attack": _attackParamId = parameter.nameHash; break;
                case "aggro": _aggroParamId = parameter.nameHash; break;
            }
        }
    }

    protected override void PlayDeathRattle()
    {
        PlaySound("death");
    }

    public override void Attack(AttackMode mode)
    {
        if (_player == null)
        {
            return;
        }

        // The hero may have stepped behind during the shot.
        FacePlayer();
        Transform transform = enemyTile.transform;
        BlasterBolt bolt = GameplayPool.Instance.SpawnBolt();
        bolt.transform.localPosition = transform.localPosition + new Vector3(
            _blasterOffsetX * Mathf.Sign(transform.localScale.x),
            _blasterOffsetY,
            0f);
        // Both ends are local to the world wrapper, where the hero lives too.
        bolt.Fire(bolt.transform.localPosition, _player.transform.localPosition, this);

        PlaySound("attack_" + Random.Range(1, 3));
    }
}
