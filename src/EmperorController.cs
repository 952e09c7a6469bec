/*
 * Adds a lightning attack and a dash to the base movement controller. On enable it creates a child
 * from the collision prefab that supplies EmperorAttackCollision, plus a looping AudioSource, and
 * on disable it destroys both. LightningAttack and EndLightningAttack toggle the lightning hit box
 * and its loop sound, and Dash and EndDash toggle the dash hit box. Hits are checked inside the
 * per-frame velocity overrides. While dashing, horizontal speed is fixed and the vertical base
 * step is skipped. Falling uses a gravity of -7 until a launch restores the original.
 */
using UnityEngine;

public sealed class EmperorController : CharacterMovementController2D
{
    protected override void Start()
    {
        base.Start();
        // Captured after base.Start so CalculateVerticalVelocity can restore it after overriding
        // gravity with -7.
        _originalGravity = movement.gravity;

        // Two slots for the jet overlaps read in EndDash.
        _collisionResults = new Collider2D[2];
    }

    private bool _isDashing = false;
    private float _dashDirection;
    public float _dashSpeed;
    private bool _lightningOn = false;

    [SerializeField]
    private ContactFilter2D _jetContactFilter;
    private Collider2D[] _collisionResults;

    private EmperorAttackCollision _collisionManager;
    [SerializeField]
    private GameObject _collisionPrefab;

    private GameObject _collisionObject;

    public override void OnEnable()
    {
        _lightningOn = false;
        base.OnEnable();
        // A fresh collision child is made on each enable and destroyed in OnDisable, so copies do
        // not pile up across enable cycles.
        _collisionObject = Instantiate(_collisionPrefab, transform);
        _collisionObject.transform.localPosition = Vector3.zero;

        _collisionManager = _collisionObject.GetComponent<EmperorAttackCollision>();

        // Added on each enable and destroyed in OnDisable, matching the collision child's
        // lifetime.
        _lightningLoopSource = this.gameObject.AddComponent<AudioSource>();
        _lightningLoopSource.outputAudioMixerGroup = soundInfo.mixChannel;
        _lightningLoopSource.playOnAwake = false;
        _lightningLoopSource.loop = true;
        _lightningLoopSource.clip = _lightningClip;
    }

    public override void OnDisable()
    {
        base.OnDisable();

        Destroy(_collisionObject);

        Destroy(_lightningLoopSource);
    }

    //send over to animator
    public override void HandleMeleeReleased()
    {
        _animator.SetBool(meleeID, false);
    }
    public override void HandleDoubleJumpPressed()
    {
        _animator.SetBool(meleeID, false);
        _animator.SetBool(doubleJumpPressedID, true);
    }

    protected override void HandleDirectionChange()
    {
        //for spawning lightning effect
        if (_animator.GetBool(meleeID))
        {
            // While the melee bool is set, a direction change spawns a lightning effect with the
            // negated current x scale.
            SpawnLightning(-transform.localScale.x);
        }
    }

    public void SpawnLightning(float xScale)
    {
        EmperorLightningFadeOut lightning = GameplayPool.Instance.SpawnLightning();
        lightning.transform.position = this.transform.position;
        lightning.transform.localScale = new Vector3(xScale, 1, 1);
    }

    public void LightningAttack()
    {
        // Only starts when this component is enabled; otherwise the hit box and sound stay off.
        if (this.enabled)
        {
            _lightningOn = true;
            _collisionManager.EnableLightningCollider();

            _lightningLoopSource.Play();
        }
    }

    public void EndLightningAttack()
    {
        _lightningOn = false;
        _collisionManager.DisableLightningCollider();
        // The source may already be destroyed by OnDisable when this runs.
        if (_lightningLoopSource != null)
        {
            _lightningLoopSource.Pause();
        }
    }

    public void Dash()
    {
        // Direction comes from facing: a negative x scale gives -1, and zero or positive gives 1.
        _dashDirection = transform.localScale.x < 0 ? -1 : 1;

        _isDashing = true;
        // Vertical velocity is zeroed once here, and it holds because the vertical base step is
        // skipped while dashing.
        _velocity.y = 0;

        _collisionManager.EnableDashCollider();
    }

    public void EndDash()
    {
        _isDashing = false;
        _velocity.x = 0;

        _collisionManager.DisableDashCollider();

        // After the dash, the body collider is overlapped with the jet filter and each hit's
        // parent is passed to HandleAirJet; at most two are reported.
        int collisionCount = _controller.boxCollider.OverlapCollider(_jetContactFilter, _collisionResults);
        for (int i = 0; i < collisionCount; i++)
        {
            HandleAirJet(_collisionResults[i].transform.parent);
        }
    }

    public void EndDashTransitionComplete()
    {
        _doubleJumpActive = movement.doubleJump;
    }

    protected override void CalculateHorizontalVelocity()
    {
        if (_isDashing)
        {
            // For example, direction -1 and speed 12 give -12, applied on every frame of the dash.
            _velocity.x = _dashDirection * _dashSpeed;

            _collisionManager.CheckDashCollision();
        }
        else
        {
            if (_lightningOn)
            {
                _collisionManager.CheckLightningCollision();
            }
            base.CalculateHorizontalVelocity();
        }
    }

    private float _originalGravity;
    private float _currentGravity;

    protected override void CalculateVerticalVelocity()
    {
        if (_velocity.y < 0)
        {
            // Falling uses a fixed gravity of -7; rising or standing uses the gravity captured in
            // Start.
            movement.gravity = -7;
        }
        else
        {
            movement.gravity = _originalGravity;
        }

        // A launch this frame overrides the falling gravity so the launch uses the original value.
        if (_verticalLaunchThisFrame)
        {
            movement.gravity = _originalGravity;
        }

        // The launch flags are cleared so they do not carry over past the dash, since the base
        // step that would use them is skipped.
        if (_isDashing)
        {
            _verticalLaunchThisFrame = false;
            _horizontalLaunchThisFrame = false;
        }
        else
        {
            base.CalculateVerticalVelocity();
        }
    }

    [SerializeField]
    private AudioClip _lightningClip;
    private AudioSource _lightningLoopSource;
}
