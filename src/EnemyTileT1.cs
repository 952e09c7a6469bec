/*
 * Runs a pooled enemy tile whose behavior comes from an EnemyController. The controller is taken
 * from EnemyControllerPool using the id of the Project given to SetProject. SetProject connects
 * that controller to the animator, the animation event receiver and the gameplay player, and sets
 * the collider size, offset and skin width. Update then passes each frame to the controller while
 * a player exists. A hit spawns a lightning effect, records timeOfLastHit and passes the damage
 * on. Despawn gives the controller back to its pool before pooling the tile.
 */
using DG.Tweening;
using UnityEngine;
using GarvaRio;

public sealed class EnemyTileT1 : Tile, ITakeDamage, IHaveState
{
    [SerializeField] private EnemyAnimationEventReceiver _animEventReceiver;
    [SerializeField] public CharacterController2D controller;

    [SerializeField] private EnemyMovementController _movementController;
    public EnemyMovementController movementController { get { return _movementController; } }

    [SerializeField] private float _firingRange = 0f;
    [SerializeField] private float _firingInterval;
    private float _fireTime = 0f;

    public Sound sound;

    private EnemyController _behaviorContoller;

    public float timeOfLastHit { get; private set; }

    public int stateIdentifier { get; set; }
    public event NotifyStateChange onStateChanged;
    private byte _state;

    /// <summary>
    /// Repeats the base setup without calling it, scales the renderer evenly on all axes, and gives
    /// the renderer the asset manager's lookup of enemy animation controllers.
    /// </summary>
    public override void EarlyAwake()
    {
        transform = gameObject.transform;
        renderer.transform.localScale = new Vector3(_TileScale, _TileScale, _TileScale);
        var lookup = AssetManager.Instance.lookupEnemyAnimationControllers;
       ((EnemyRenderer)this.renderer).SetControllerLookup(ref lookup);
        spawned = false;
    }

    public override void PrepareSpawn()
    {
        base.PrepareSpawn();
        _movementController.Reset();
        // Staggers the first shot: with a 2-second interval, for example, the fire time lands
        // somewhere between now and now plus 2 seconds.
        _fireTime = Time.time + (Random.Range(0f, 1f) * _firingInterval);
        _movementController.right = true;
        _movementController.left = false;
    }

    public override void Despawn()
    {
        // The controller is only set in SetProject, so a tile pooled before it ever got a project
        // has no controller to return.
        if(_behaviorContoller != null)
        {
            EnemyControllerPool.Instance.Despawn(_behaviorContoller);
        }
        TilePool.Instance.Despawn<EnemyTileT1>(this, TilePool.EnemyPoolT1);
    }

    public override void SetProject(Project p)
    {
        this.renderer.SetProject(p);
        Enemy e = p as Enemy;

        var animator = ((EnemyRenderer)this.renderer).animator;
        
        // The project must be an Enemy; its id is cast to EnemyOption to choose which controller
        // the pool hands out.
        _behaviorContoller = EnemyControllerPool.Instance.Spawn((EnemyOption)e.id);
        
        _animEventReceiver.SetRenderer(this.renderer as EnemyRenderer);
        _animEventReceiver.SetController(_behaviorContoller);

        // Collider shape for this enemy: 0.8 by 0.9, shifted down 0.1, with a 0.02 skin width.
        controller.boxCollider.size = new Vector2(0.8f, 0.9f);
        controller.boxCollider.offset = new Vector2(0, -0.1f);
        controller.skinWidth = 0.02f;

        _behaviorContoller.Initialize(this, animator, GameplayController.Instance.player);
    }

    void Update()
    {
        // SetProject must run before this, because the controller is used with no null check once
        // a player exists.
        if (GameplayController.Instance.player != null)
        {
            _behaviorContoller.Update();
 
        }
    }

    public void HandleHit(int damageAmount)
    {
        var hit = GameplayPool.Instance.SpawnLightningHit();
        hit.Init(this.transform.position);
        // Stamped with game time so other code can measure how long ago this enemy was hit.
        this.timeOfLastHit = Time.time;

        this.sound.Play(false);

        _behaviorContoller.HandleHit(damageAmount);
    }

    /// <summary>
    /// State 1 in the map state means dead: the tile stays loaded but inactive, so neither the
    /// streaming nor a restart at the checkpoint brings the enemy back.
    /// </summary>
    public void SetState(byte state)
    {
        _state = state;
        gameObject.SetActive(state == 0);
        if (onStateChanged != null) { onStateChanged(this); }
    }

    public byte GetState()
    {
        return _state;
    }
}
