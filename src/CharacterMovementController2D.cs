/*
 * Drives a 2D platformer character frame by frame. Update checks the death bounds and grounding,
 * picks the land or liquid velocity routines, passes the velocity to CharacterController2D.move
 * and reads the resolved velocity back for the next frame. Air jets, hazards, knocks and enemy
 * contact never move the character directly: they set per-frame launch flags, signs and distances,
 * and the next velocity pass turns those into a launch speed. Health changes go through HandleHit
 * and HandleHealthPowerup into the two events, and death disables the component, which also
 * unsubscribes its trigger handler.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclasses supply animation behaviour through the virtual handlers, while the movement and
/// health logic here is shared.
/// </summary>
public abstract class CharacterMovementController2D : MonoBehaviour, ITakeDamage
{
    //player hit delegations
    public delegate void HandlePlayerHit(int damage);
    /// <summary>
    /// Raised with the damage actually taken, after it is clamped to the remaining health;
    /// HandleHealthPowerup raises it with a negative value for healing.
    /// </summary>
    public event HandlePlayerHit onPlayerHealthChanged;

    //player death delegations
    public delegate void HandlePlayerDeath();
    /// <summary>
    /// Raised from HandleDeath after Reset has restored health and state, and before the component
    /// disables itself.
    /// </summary>
    public event HandlePlayerDeath onPlayerDeath;

    [HideInInspector]
    public Transform transform;

    protected CharacterController2D _controller;
    protected Animator _animator;

    [Header("Config")]
    public CharacterAttrubites attributes;
    /// <summary>
    /// Set to attributes.health only by Reset, so it stays 0 until Reset is first called; HandleHit
    /// keeps it at 0 or above and HandleHealthPowerup keeps it at attributes.health or below.
    /// </summary>
    public int health { get; private set; }

    // movement config
    [Header("Movement")]
    public MovementConfig movement;
    public WaterMovementConfig waterMovement;

    [Header("Attack")]
    public AttackAttributes attackAttributes;

    [Header("Sound")]
    public CharacterSoundGroup soundInfo;

    [Header("Camera")]
    public CameraController.CameraAttributes cameraAttributes;

    /// <summary>
    /// Time.time of the last hit that did damage; isInvincible measures the invincibility window
    /// from it.
    /// </summary>
    protected float _lastHitTime;
    /// <summary>
    /// Holds -1, 0 or 1, set by PollForHorizontalInput and multiplied by the run or swim speed to
    /// give the target horizontal velocity.
    /// </summary>
    protected float _normalizedHorizontalSpeed;
    /// <summary>
    /// Carried between frames. Update overwrites it with the controller's resolved velocity after
    /// each move, so a collision that stops the character zeroes the matching component.
    /// </summary>
    protected Vector3 _velocity;
    protected RaycastHit2D _lastControllerColliderHit;
    /// <summary>
    /// Local-space rectangle the character must stay inside, and leaving it counts as a lethal hit.
    /// The default Rect contains no point, so SetPlayerDeathBounds has to run before the first
    /// Update.
    /// </summary>
    protected Rect _deathBoundingRect;
    protected GameplayInput gameplayInput;

    // jump state
    protected bool _isJumpingUp;
    protected bool _isDoubleJumpingUp;
    /// <summary>
    /// _jumpStartPos and _jumpEndPos bound the current jump in local y;
    /// CalculateShortenedJumpVelocity uses them to work out how far into the jump the button was
    /// released.
    /// </summary>
    protected float _jumpStartPos;
    protected float _jumpEndPos;

    // dynamic jump height (variable)
    protected float _percentOfMaxJump;

    // Double jump state
    protected bool _doubleJumpActive;

    // launch state
    protected bool _verticalLaunchThisFrame;
    /// <summary>
    /// Set by HandleAirJet, HandleHazard or Knock, then consumed and cleared by the next velocity
    /// calculation. While a flag is set, HandleAirJet and HandleHazard ignore further triggers on
    /// that axis in the same frame.
    /// </summary>
    protected bool _horizontalLaunchThisFrame;
    /// <summary>
    /// Launch signs are +1 or -1, because Mathf.Sign returns 1 for zero. They aim the launch and
    /// also show when a horizontal launch has reversed.
    /// </summary>
    protected int _launchDirectionSignH;
    protected int _launchDirectionSignV;
    protected float _horizontalLaunchDist;
    protected float _verticalLaunchDist;
    /// <summary>
    /// True while a horizontal launch still overrides input. It ends when its time runs out or when
    /// its velocity reaches zero or changes sign.
    /// </summary>
    protected bool _launchingHorizontally;
    protected float _currentLaunchDuration;
    /// <summary>
    /// Time.time at which the current horizontal launch stops ignoring input, which is the launch
    /// time plus _currentLaunchDuration.
    /// </summary>
    protected float _launchEndTime;

    // liquid state
    public bool onIce { get; protected set; }
    protected bool inLiquid;
    /// <summary>
    /// The original holds the configured ground damping and the current value is the one in use;
    /// EnterIce lowers the current value and ExitIce restores it from the original.
    /// </summary>
    protected float _originalGroundDamping;
    protected float _currentGroundDamping;
    /// <summary>
    /// When set, HandleHit ignores all damage.
    /// </summary>
    protected bool _isHomeGame;

    // Animation Controller
    protected int doubleJumpPressedID;
    /// <summary>
    /// Animator parameter hashes, filled by InitAnimationControllerParameters; each stays 0 until
    /// then.
    /// </summary>
    protected int isGroundedID;
    protected int isGroundedFloatID;
    protected int horizontalInputID;
    protected int vSpeedID;
    protected int meleeID;
    protected int shootPressedID;
    protected int isShootingID;
    protected int directionID;

    // Animation Controller Parameter Hashes
    private static Dictionary<string, int> parameterIDs = new Dictionary<string, int>(9)
    {
        {"horizontalInput", 0},
        {"vSpeed", 1},
        {"doubleJumpPressed", 2},
        {"melee", 3},
        {"shootPressed", 4},
        {"isShooting", 5},
        {"isGrounded", 6},
        {"isGroundedFloat", 7},
        {"direction", 8}
    };

    /// <summary>
    /// The Animator must sit on the first child and CharacterController2D on this object.
    /// GameplayController.Instance must already exist here, because its current game decides
    /// _isHomeGame.
    /// </summary>
    protected virtual void Awake()
    {
        transform = gameObject.transform;
        _animator = transform.GetChild(0).GetComponent<Animator>();
        _controller = GetComponent<CharacterController2D>();
        _isHomeGame = GameplayController.Instance.currentGame.isHomeMiniGame;
        _originalGroundDamping = movement.groundDamping;
        _currentGroundDamping = _originalGroundDamping;
    }

    protected virtual void Start()
    {
        // The input singleton is fetched in Start rather than Awake; Unity runs Start before the
        // first Update, and Update needs it.
        gameplayInput = GameplayInput.Instance;
    }

    // Lifecycle
    public virtual void OnEnable()
    {
        // Subscribed only while enabled. HandleDeath disables the component, and OnDisable then
        // removes this subscription.
        _controller.onTriggerEnterEvent += onTriggerEnterEvent;
    }

    public virtual void OnDisable()
    {
        _controller.onTriggerEnterEvent -= onTriggerEnterEvent;
    }

    /// <summary>
    /// Restores health and clears jump, launch and liquid state. HandleDeath calls it, and health
    /// stays 0 until it has run once.
    /// </summary>
    public void Reset()
    {
        health = attributes.health;
        _velocity = Vector2.zero;
        _doubleJumpActive = movement.doubleJump;
        _originalGroundDamping = movement.groundDamping;
        _currentGroundDamping = _originalGroundDamping;
        _verticalLaunchThisFrame = false;
        _horizontalLaunchThisFrame = false;
        _launchEndTime = 0;
        _launchingHorizontally = false;
        inLiquid = false;
    }

    public void SetPlayerDeathBounds(Rect boundingRect)
    {
        _deathBoundingRect = boundingRect;
    }

    private void onTriggerEnterEvent(Collider2D col)
    {
        // Air jet colliders sit under the jet tile, so the parent's rotation aims the launch; a
        // hazard's own transform is the point the character is pushed away from.
        if (col.gameObject.layer == LayerManager.AirJet)
        {
            HandleAirJet(col.transform.parent);
        }
        else if (col.gameObject.layer == LayerManager.Hazard)
        {
            HandleHazard(col.transform);
        }
    }

    // Sets animation controller parameters
    public virtual void InitAnimationControllerParameters()
    {
        // Each animator parameter is looked up by name in parameterIDs and its hash is stored in
        // the matching field. Parameters missing from the table are skipped, and fields whose name
        // the animator lacks keep 0. This class never calls the method, yet every animator setter
        // here uses the IDs it fills.
        foreach (AnimatorControllerParameter parameter in _animator.parameters)
        {
            string paramName = parameter.name;
            int paramID;
            if (paramName != null)
            {
                if (parameterIDs.TryGetValue(paramName, out paramID))
                {
                    switch (paramID)
                    {
                        case 0:
                            horizontalInputID = parameter.nameHash;
                            continue;
                        case 1:
                            vSpeedID = parameter.nameHash;
                            continue;
                        case 2:
                            doubleJumpPressedID = parameter.nameHash;
                            continue;
                        case 3:
                            meleeID = parameter.nameHash;
                            continue;
                        case 4:
                            shootPressedID = parameter.nameHash;
                            continue;
                        case 5:
                            isShootingID = parameter.nameHash;
                            continue;
                        case 6:
                            isGroundedID = parameter.nameHash;
                            continue;
                        case 7:
                            isGroundedFloatID = parameter.nameHash;
                            continue;
                        case 8:
                            directionID = parameter.nameHash;
                            continue;
                    }
                }
            }
        }
    }

    /////////////////////////////////////////////////////////////
    //////////////// ANIMATOR PARAMETER HANDLERS ////////////////
    /////////////////////////////////////////////////////////////

    public virtual void HandleBecameGrounded()
    {
        // Clears the double-jump flag on landing so that it does not stay set after touching
        // ground.
        _animator.SetBool(doubleJumpPressedID, false);
    }

    public void SetDoubleJumpPressed(bool pressed)
    {
        _animator.SetBool(doubleJumpPressedID, pressed);
    }

    public virtual void SetIsGrounded(bool isGrounded)
    {
        _animator.SetBool(isGroundedID, isGrounded);
    }

    /// <summary>
    /// Empty hook; Update passes the current x scale each frame, which is positive when facing
    /// right.
    /// </summary>
    public virtual void SetDirection(float direction)
    {
    }

    public void SetHorizontalInput(bool horizontalInput)
    {
        _animator.SetBool(horizontalInputID, horizontalInput);
    }

    public void SetVerticalSpeed(float verticalSpeed)
    {
        _animator.SetFloat(vSpeedID, verticalSpeed);
    }

    public void HandleJumpPressed()
    {
        // Only the animator is told here; CalculateVerticalVelocity sets the jump velocity itself.
        SetIsGrounded(false);
    }

    public virtual void HandleJumpPressedInLiquid()
    {
        SetIsGrounded(false);
        SoundManager.Instance.PlaySound(soundInfo.jump, soundInfo.mixChannel);
    }

    public virtual void HandleDoubleJumpPressed()
    {
        _animator.SetBool(doubleJumpPressedID, true);
    }

    public virtual void HandleMeleePressed()
    {
        _animator.SetBool(meleeID, true);
        _animator.SetBool(doubleJumpPressedID, false);
    }

    public virtual void HandleMeleeReleased()
    {
    }

    public virtual void HandleMeleeEnded()
    {
        _animator.SetBool(meleeID, false);
    }

    public virtual void HandleMeleeStarted()
    {
        _animator.SetBool(meleeID, true);
    }

    public virtual void HandleShotFired()
    {
        _animator.SetTrigger(shootPressedID);
        // Here isShooting is a float parameter, 1 while shooting and 0 after HandleShotEnded;
        // ChewieController drives the same hash as a bool.
        _animator.SetFloat(isShootingID, 1);
    }

    public virtual void HandleShotEnded()
    {
        _animator.SetFloat(isShootingID, 0);
    }

    public virtual void SetShotShouldEnd()
    {
    }
    /////////////////////////////////////////////////////////////
    ///////////// END ANIMATOR PARAMETER HANDLERS ///////////////
    /////////////////////////////////////////////////////////////

    private void Update()
    {
        // Leaving the bounds deals 1000 damage, which HandleHit clamps to whatever health is left,
        // so the hit is lethal unless invincibility or home-game mode blocks it. Movement is
        // skipped this frame either way.
        if (!_deathBoundingRect.Contains(new Vector2(transform.localPosition.x, transform.localPosition.y)))
        {
            HandleHit(1000);
            return;
        }

        if (_controller.collisionState.becameGroundedThisFrame)
        {
            HandleBecameGrounded();
        }

        if (_controller.isGrounded)
        {
            // Grounded frames start from zero vertical speed so that gravity does not build up
            // while the character stands.
            _velocity.y = 0;
            if (_controller.collisionState.becameGroundedThisFrame)
            {
                // Reset double jump from grounding
                _doubleJumpActive = movement.doubleJump;
                SoundManager.Instance.PlaySound(soundInfo.land, soundInfo.mixChannel);
            }
        }

        // The scale is sampled before the velocity routines because PollForHorizontalInput may
        // flip it; a changed value triggers HandleDirectionChange.
        var originalScaleX = transform.localScale.x;

        if (inLiquid)
        {
            CalculateHorizontalVelocityInLiquid();
            CalculateVerticalVelocityInLiquid();
        }
        else
        {
            CalculateHorizontalVelocity();
            CalculateVerticalVelocity();
        }

        if (originalScaleX != transform.localScale.x)
        {
            HandleDirectionChange();
        }

        // Velocity is in units per second, so it is scaled here to this frame's displacement.
        _controller.move(_velocity * Time.deltaTime);

        // Reads back what the controller achieved after collisions, so the next frame continues
        // from the resolved velocity.
        _velocity = _controller.velocity;
        SetDirection(transform.localScale.x);
    }

    protected void FlipTransformX()
    {
        transform.localScale = new Vector3(
            -transform.localScale.x,
            transform.localScale.y,
            transform.localScale.z);
    }

    protected virtual void HandleDirectionChange()
    {
    }

    /// <summary>
    /// Right wins when both directions are held. Facing is the sign of the x scale, and it is
    /// flipped only when it disagrees with the input.
    /// </summary>
    protected void PollForHorizontalInput()
    {
        // Begin poll for horizontal movement
        if (gameplayInput.Right)
        {
            _normalizedHorizontalSpeed = 1;
            if (transform.localScale.x < 0f)
            {
                FlipTransformX();
            }
        }
        else if (gameplayInput.Left)
        {
            _normalizedHorizontalSpeed = -1;
            if (transform.localScale.x > 0f)
            {
                FlipTransformX();
            }
        }
        else
        {
            _normalizedHorizontalSpeed = 0;
        }
        SetHorizontalInput(_normalizedHorizontalSpeed != 0.0f);
        // End poll for horizontal movement
    }

    // calculates horizontal velocity
    protected virtual void CalculateHorizontalVelocity()
    {
        // launch handler
        if (_horizontalLaunchThisFrame)
        {
            // Consumed once. The launch speed comes from v = sqrt(2·d·-g) with land gravity: d = 2
            // and gravity -25 give 10, which the 1.15 factor then raises to 11.5.
            _horizontalLaunchThisFrame = false;

            // v = sqrt(2*distance*-gravity)
            _velocity.x = _launchDirectionSignH * Mathf.Sqrt(2 * _horizontalLaunchDist * -movement.gravity);

            // When launched, weird stuff happens to x velocity while moving?  This helps
            // to smooth that out.
            _velocity.x *= 1.15f;

            // From here until _launchEndTime, ApplyHorizontalSmoothing decelerates the launch
            // instead of following input.
            _launchingHorizontally = true;
            _launchEndTime = Time.time + _currentLaunchDuration;
        }
        else
        {
            PollForHorizontalInput();
            ApplyHorizontalSmoothing();
        }
    }

    protected virtual void CalculateHorizontalVelocityInLiquid()
    {
        // launch handler
        if (_horizontalLaunchThisFrame)
        {
            // Uses the same launch formula with water gravity and no 1.15 factor. The launch ends
            // by time in ApplyHorizontalSmoothingInLiquid, not by deceleration.
            _horizontalLaunchThisFrame = false;

            // v = sqrt(2*distance*-gravity)
            _velocity.x = _launchDirectionSignH * Mathf.Sqrt(2 * _horizontalLaunchDist * -waterMovement.gravity);

            _launchingHorizontally = true;
            _launchEndTime = Time.time + _currentLaunchDuration;

            // Returning skips input and swimming on the launch frame.
            return;
        }

        PollForHorizontalInput();
        // HandleSwim changes vertical velocity, and it runs here, before
        // CalculateVerticalVelocityInLiquid adds gravity in the same frame.
        HandleSwim();
        ApplyHorizontalSmoothingInLiquid();
    }

    protected void ApplyHorizontalSmoothing()
    {
        // during a launch, ignore the player's input for horizontal axis
        if (_launchingHorizontally && Time.time <= _launchEndTime)
        {
            // Don't smooth horizontal while launching.  If you collide horizontally while launching,
            // we kill velocity.  Since launch velocity is determined by calculating how long the jump
            // would ideally take, a dead velocity can cause a character to launch too high if they
            // get down to around 0 (at the very top height of their launch).  This also means that
            // velocity in the opposite of the launch direction will not be smoothed either.

            if (Mathf.Approximately(_velocity.x, 0f) || (int)Mathf.Sign(_velocity.x) != _launchDirectionSignH)
            {
                // A launch that has stopped or reversed ends early, and input smoothing below
                // takes over in the same call.
                _launchingHorizontally = false;
            }
            else
            {
                // Gravity is negative, so adding sign·gravity·dt takes speed off in the launch
                // direction: at 11.5 with gravity -25, each 16 ms frame removes 0.4.
                _velocity.x += _launchDirectionSignH * movement.gravity * Time.deltaTime;
                return;
            }
        }

        // apply horizontal speed smoothing
        var smoothedMovementFactor = _controller.isGrounded ? _currentGroundDamping : movement.inAirDamping; // how fast do we change direction?
        // The Lerp closes a fraction dt·damping of the gap to the target each frame. With damping
        // 20 at 60 fps that is about a third of the gap, and on ice a twentieth of that.
        _velocity.x = Mathf.Lerp(_velocity.x, _normalizedHorizontalSpeed * movement.runSpeed, Time.deltaTime * smoothedMovementFactor);
    }

    private void ApplyHorizontalSmoothingInLiquid()
    {
        // end the launch once its duration is over
        if (_launchingHorizontally && Time.time >= _launchEndTime)
        {
            // A liquid launch is not decelerated; it only stops being flagged once its time has
            // passed. The lerp below runs even while it lasts.
            _launchingHorizontally = false;
        }

        var smoothedMovementFactor = _controller.isGrounded ? waterMovement.groundDamping : waterMovement.airDamping; // how fast do we change direction?
        _velocity.x = Mathf.Lerp(_velocity.x, _normalizedHorizontalSpeed * waterMovement.speed, Time.deltaTime * smoothedMovementFactor);
        // Speed beyond ±terminalVelocity is eased back rather than clamped, so it can exceed the
        // limit for a few frames.
        if (_velocity.x < -waterMovement.terminalVelocity)
        {
            _velocity.x = Mathf.Lerp(_velocity.x, -waterMovement.terminalVelocity, Time.deltaTime * waterMovement.terminalDampingFactor);
        }
        else if (_velocity.x > waterMovement.terminalVelocity)
        {
            _velocity.x = Mathf.Lerp(_velocity.x, waterMovement.terminalVelocity, Time.deltaTime * waterMovement.terminalDampingFactor);
        }
    }

    // calculates vertical velocity
    protected virtual void CalculateVerticalVelocity()
    {
        // The grounded flag goes to the animator before any jump, so a jump later in this frame
        // can set it to false.
        SetIsGrounded(_controller.isGrounded);
        if (_verticalLaunchThisFrame)
        {
            // A launch replaces vertical velocity outright with sqrt(2·d·-g), signed by direction,
            // and gravity is not applied on this frame.
            _verticalLaunchThisFrame = false;

            // we need v so that we can get there in distance d, where acceleration is gravity
            // v = sqrt(2*d*-gravity)
            _velocity.y = _launchDirectionSignV * Mathf.Sqrt(2 * _verticalLaunchDist * -movement.gravity);

            // Ensures that player can't launch on ground somehow
            SetIsGrounded(false);
            SetVerticalSpeed(_velocity.y);
        }
        else
        {
            // handle jumping
            var isJumping = false;
            if (gameplayInput.JumpPressedThisFrame)
            {
                if (_controller.isGrounded)
                {
                    isJumping = true;
                    // This is the takeoff speed that reaches jumpHeight under constant gravity:
                    // height 3 and gravity -25 give sqrt(150) ≈ 12.2.
                    _velocity.y = Mathf.Sqrt(2f * movement.jumpHeight * -movement.gravity);
                    _isJumpingUp = true;
                    _jumpStartPos = transform.localPosition.y;
                    _jumpEndPos = _jumpStartPos + movement.jumpHeight;
                    HandleJumpPressed();
                    SoundManager.Instance.PlaySound(soundInfo.jump, soundInfo.mixChannel);
                }
                else if (_doubleJumpActive)
                {
                    // The double jump works at any vertical speed and uses up the charge. Landing,
                    // an upward air jet, an upward hazard bounce, or entering or leaving liquid
                    // restores it.
                    HandleDoubleJumpPressed();
                    _doubleJumpActive = false;

                    // When player interacts with launch trigger in the air, velocity is unpredictable

                    // Current velocity and position
                    float prevVelocity = _velocity.y;
                    // element of equation and where the player would get in this many seconds ignoring double jump
                    float prevVelocityTimesSeconds = prevVelocity / -movement.gravity;
                    // Amt player would rise ignoring double jump
                    float prevPos = prevVelocity * prevVelocityTimesSeconds;

                    // element of equation and height player will reach after double jump would normally be applied
                    float newPos = prevPos + movement.doubleJumpHeight;

                    // Check for some weird races
                    if (_velocity.y <= 0 || prevPos <= movement.doubleJumpHeight)
                    {
                        // Do a base calculation of velocity to aim to apex with
                        _velocity.y = Mathf.Sqrt(2f * movement.doubleJumpHeight * -movement.gravity);
                    }
                    else
                    {
                        // Scale the current velocity by the ratio of the new height to the old one
                        _velocity.y = (newPos * _velocity.y / prevPos);
                    }

                    // Worked case for the branch above: rising at 10 under gravity -25 gives
                    // prevPos 10·0.4 = 4. With doubleJumpHeight 2, newPos is 6 and the speed
                    // becomes 6·10/4 = 15. When falling, or when prevPos is at most the
                    // double-jump height, the plain formula is used instead.
                    _isDoubleJumpingUp = _isJumpingUp = true;
                    _jumpStartPos = transform.localPosition.y;
                    _jumpEndPos = _jumpStartPos + movement.doubleJumpHeight;
                    SoundManager.Instance.PlaySound(soundInfo.doubleJump, soundInfo.mixChannel);
                }
            }

            // check for apex of jump
            if (_isJumpingUp && _velocity.y <= 0)
            {
                // At the apex both rising flags clear, which ends short-jump handling for this
                // jump.
                _isJumpingUp = _isDoubleJumpingUp = false;
            }

            // apply gravity, halved on the frame the jump starts
            _velocity.y += !isJumping ? movement.gravity * Time.deltaTime : movement.gravity * Time.deltaTime * 0.5f;
            // On the takeoff frame the gravity above was halved. The short-jump cut runs next,
            // before the terminal-speed floor.
            CalculateShortenedJumpVelocity();

            // Ensure that player does not fall faster than terminal velocity
            if (_velocity.y < movement.terminalVelocity)
            {
                // Here terminalVelocity is a negative floor, whereas the liquid code treats its
                // own terminalVelocity as a positive magnitude.
                _velocity.y = movement.terminalVelocity;
            }

            SetVerticalSpeed(_velocity.y);
        }
    }

    protected virtual void CalculateShortenedJumpVelocity()
    {
        // Only the first jump can be cut short, and only while it is rising.
        if (_isJumpingUp && !_isDoubleJumpingUp && movement.dynamicShortJumpGravity)
        {
            if (gameplayInput.JumpReleasedThisFrame)
            {
                // Fraction of the planned rise reached at release: releasing 1.5 units into a
                // 3-unit jump gives 0.5.
                _percentOfMaxJump = !movement.dynamicShortJumpGravity ? 0 : (transform.localPosition.y - _jumpStartPos) / (_jumpEndPos - _jumpStartPos);
            }
            else if (!gameplayInput.JumpHeld)
            {
                // While the button stays up, extra gravity scaled by the unfinished fraction slows
                // the rise. At 0.5 with factor 2 this doubles normal gravity, and the speed stops
                // at 0 instead of turning downward here.
                _velocity.y += (1 - _percentOfMaxJump) * movement.shortJumpGravityFactor * movement.gravity * Time.deltaTime;
                if (_velocity.y < 0)
                {
                    _velocity.y = 0;
                }
            }
        }
    }

    protected virtual void CalculateVerticalVelocityInLiquid()
    {
        // Mirrors the land version with water gravity. There is no jump handling here, because
        // HandleSwim covers strokes.
        SetIsGrounded(_controller.isGrounded);
        // launch handler
        if (_verticalLaunchThisFrame)
        {
            _verticalLaunchThisFrame = false;

            // we need v so that we can get there in distance d, where acceleration is gravity
            // v = sqrt(2*d*-gravity)
            _velocity.y = _launchDirectionSignV * Mathf.Sqrt(2 * _verticalLaunchDist * -waterMovement.gravity);

            // Ensures that player can't launch on ground somehow
            SetIsGrounded(false);
            SetVerticalSpeed(_velocity.y);
        }
        else
        {
            // apply gravity
            _velocity.y += waterMovement.gravity * Time.deltaTime;

            // We have a weird heavy like feel while sinking - this adds a little bit of pseudo floatyness back
            // when falling underwater.
            if (_velocity.y < waterMovement.sinkingVelocity)
            {
                // We give a some velocity again when sinking in liquids so that the water doesn't feel
                // like quicksand.
                _velocity.y = Mathf.Lerp(_velocity.y, waterMovement.sinkingVelocity, Time.deltaTime * waterMovement.sinkDamping);
            }

            // Ensure that player cannot sink or rise unreasonably - try to keep a consistent feel while swimming.
            if (_velocity.y < -waterMovement.terminalVelocity)
            {
                // Eased rather than clamped, as with horizontal speed in liquid.
                _velocity.y = Mathf.Lerp(_velocity.y, -waterMovement.terminalVelocity, Time.deltaTime * waterMovement.terminalDampingFactor);
            }
            else if (_velocity.y > waterMovement.terminalVelocity)
            {
                _velocity.y = Mathf.Lerp(_velocity.y, waterMovement.terminalVelocity, Time.deltaTime * waterMovement.terminalDampingFactor);
            }

            SetVerticalSpeed(_velocity.y);
        }
    }

    protected void HandleSwim()
    {
        if (gameplayInput.JumpPressedThisFrame)
        {
            // A stroke sets the speed to swimForceV when sinking or still, but adds to it when
            // already rising, capped at terminalVelocity: rising at 2 with force 3 and terminal 4
            // gives 4.
            if (_velocity.y <= 0)
            {
                _velocity.y = waterMovement.swimForceV;
            }
            else
            {
                _velocity.y += waterMovement.swimForceV;
                if (_velocity.y > waterMovement.terminalVelocity)
                {
                    _velocity.y = waterMovement.terminalVelocity;
                }
            }

            // Each stroke also updates the animator and plays the jump sound.
            HandleJumpPressedInLiquid();
        }
    }

    public void HandleAirJet(Transform airJetTileTransform)
    {
        // Launch height and duration come from the land or water config, depending on where the
        // character is now.
        var airJetLaunchHeight = !inLiquid ? movement.airJetLaunchHeight : waterMovement.airJetLaunchHeight;
        _currentLaunchDuration = !inLiquid ? movement.launchDuration : waterMovement.launchDuration;

        // The jet's rotation, rounded to whole degrees, picks the direction: 0 up, 90 left, 180
        // down, 270 right, plus the negative equivalents. Any other angle logs an error and
        // launches up.
        switch (Mathf.RoundToInt(airJetTileTransform.localEulerAngles.z))
        {
            case -360:
            case 0:
            case 360:
                // A launch already queued on this axis this frame takes precedence; break simply
                // ends the method.
                if (_verticalLaunchThisFrame)
                {
                    break;
                }
                _verticalLaunchThisFrame = true;
                _verticalLaunchDist = airJetLaunchHeight;
                _launchDirectionSignV = 1;

                // An upward jet restores the double jump and clears the jump flags, so the
                // short-jump cut cannot slow the launch.
                _doubleJumpActive = true;
                _isJumpingUp = _isDoubleJumpingUp = false;
                return;
            case -270:
            case 90:
                if (_horizontalLaunchThisFrame)
                {
                    break;
                }
                _horizontalLaunchThisFrame = true;
                _horizontalLaunchDist = airJetLaunchHeight;
                _launchDirectionSignH = -1;
                return;
            case -180:
            case 180:
                if (_verticalLaunchThisFrame)
                {
                    break;
                }
                _verticalLaunchThisFrame = true;
                _verticalLaunchDist = airJetLaunchHeight;
                _launchDirectionSignV = -1;
                _isJumpingUp = _isDoubleJumpingUp = false;
                return;
            case -90:
            case 270:
                if (_horizontalLaunchThisFrame)
                {
                    break;
                }
                _horizontalLaunchThisFrame = true;
                _horizontalLaunchDist = airJetLaunchHeight;
                _launchDirectionSignH = 1;
                return;
            default:
                Debug.LogError("Unaccounted rotation for air jet: " + Mathf.RoundToInt(airJetTileTransform.localEulerAngles.z) + ". Launching up.");
                if (_verticalLaunchThisFrame)
                {
                    break;
                }

                _verticalLaunchThisFrame = true;
                _verticalLaunchDist = airJetLaunchHeight;
                _launchDirectionSignV = 1;

                // Unlike the 0-degree case, the fallback does not restore the double jump.
                _isJumpingUp = _isDoubleJumpingUp = false;
                break;
        }
    }

    public void HandleHealthPowerup(int healthAmount)
    {
        health += healthAmount;
        // Past full health the value is clamped; the event gets the amount actually healed,
        // negative, as healing is reported as negative damage.
        if (health > attributes.health)
        {
            // Worked case: max 5, health 4 and a +3 pickup give 7, so healthAmount drops to 1,
            // health becomes 5 and the event receives -1.
            healthAmount -= health - attributes.health;
            health = attributes.health;
        }
        onPlayerHealthChanged?.Invoke(-1 * healthAmount);
    }

    public void HandleHit(int damageAmount)
    {
        // Hits are dropped entirely during invincibility or in a home mini-game, so neither the
        // event nor the sound fires.
        if (isInvincible() || _isHomeGame)
        {
            return;
        }
        // Damage is clamped to the health left: health 2 and a 1000 out-of-bounds hit take 2,
        // leaving 0.
        if (damageAmount > health)
        {
            damageAmount = health;
        }
        health -= damageAmount;

        if (damageAmount > 0)
        {
            // Only a hit that does damage starts the invincibility window.
            _lastHitTime = Time.time;
        }

        // The hurt sound plays only when onPlayerHealthChanged has a listener, and it also plays
        // for zero damage.
        if (onPlayerHealthChanged != null)
        {
            SoundManager.Instance.PlaySound(soundInfo.hurt, soundInfo.mixChannel);
            onPlayerHealthChanged(damageAmount);
        }

        if (health == 0)
        {
            HandleDeath();
        }
    }

    public bool isInvincible()
    {
        // True for HandleHitDelay seconds after the last damaging hit. Since _lastHitTime starts
        // at 0, it is also true while Time.time is still below HandleHitDelay.
        return (_lastHitTime + CharacterAttrubites.HandleHitDelay) > Time.time;
    }

    private void HandleDeath()
    {
        // Order matters: Reset restores health before the onPlayerDeath listeners run, and
        // disabling last stops Update and unsubscribes the trigger handler.
        SoundManager.Instance.PlaySound(soundInfo.death, soundInfo.mixChannel);
        GameplayController.Instance.player.isDead = true;
        GameplayController.Instance.DestroyPlayer();
        Reset();
        onPlayerDeath?.Invoke();
        this.enabled = false;
    }

    public void Knock(Vector2 force, float duration = 1.0f)
    {
        // Each force component becomes a launch distance on its axis, not a speed, and a component
        // near zero leaves that axis unlaunched. Force (0, 3) launches straight up by 3 units.
        _horizontalLaunchThisFrame = !Mathf.Approximately(force.x, 0f);
        _verticalLaunchThisFrame = !Mathf.Approximately(force.y, 0f);
        _launchDirectionSignH = (int)Mathf.Sign(force.x);
        _launchDirectionSignV = (int)Mathf.Sign(force.y);
        _horizontalLaunchDist = Mathf.Abs(force.x);
        _verticalLaunchDist = Mathf.Abs(force.y);
        _currentLaunchDuration = duration;
    }

    public void HandleEnemy(Transform enemyTransform)
    {
        // Points from the enemy to the player and is scaled to length 2, so a purely sideways
        // contact pushes the character 2 units away for 0.25 s. The z component is dropped when
        // the vector is passed as a Vector2.
        var direction = (transform.localPosition - enemyTransform.localPosition).normalized;
        Knock(direction * 2, 0.25f);
    }

    public void HandleHazard(Transform hazardTransform)
    {
        // A launch already queued this frame makes the method ignore this hazard contact entirely,
        // damage included.
        if (_verticalLaunchThisFrame || _horizontalLaunchThisFrame)
        {
            return;
        }
        HandleHit(1);

        // dead handler - the hit can modify this so we need to relook at it
        if (!enabled)
        {
            // HandleHit may have killed and disabled the character, and then no push is queued.
            return;
        }

        // compare positions between hazard and box
        var diff = new Vector2(transform.localPosition.x, transform.localPosition.y) - new Vector2(hazardTransform.localPosition.x, hazardTransform.localPosition.y);
        var dir = diff.normalized;

        _verticalLaunchThisFrame = true;
        _horizontalLaunchThisFrame = true;
        // A hit from straight above or straight to the side launches on one axis only.
        if (Mathf.Approximately(dir.x, 0f))
        {
            _horizontalLaunchThisFrame = false;
            dir.x = 0;
        }
        else if (Mathf.Approximately(dir.y, 0f))
        {
            _verticalLaunchThisFrame = false;
            dir.y = 0;
        }

        // Need these values for the smoothing to stop at the right point
        _launchDirectionSignH = (int)Mathf.Sign(dir.x);
        _launchDirectionSignV = (int)Mathf.Sign(dir.y);

        // Outside liquid, the launch duration keeps whatever the last air jet or knock set.
        var hazardLaunchDistance = movement.hazardLaunchDistance;
        if (inLiquid)
        {
            hazardLaunchDistance = waterMovement.hazardLaunchDistance;
            _currentLaunchDuration = waterMovement.hazardLaunchDuration;
        }

        // The distance splits along the direction: distance 2 and direction (0.6, 0.8) give 1.2
        // sideways and 1.6 up, which also restores the double jump below.
        _horizontalLaunchDist = Mathf.Abs(dir.x * (hazardLaunchDistance));
        _verticalLaunchDist = Mathf.Abs(dir.y * (hazardLaunchDistance));

        // Make sure fall-on-axis hits still get doublejump benefit
        if (dir.y > 0 && _verticalLaunchDist > _horizontalLaunchDist)
        {
            _doubleJumpActive = true;
        }
    }

    // Called when character exits liquid, acts as example of how environment effects can be present in controller
    public virtual bool ExitLiquid()
    {
        // The return value tells whether state changed; a repeated call does nothing and returns
        // false.
        if (!inLiquid)
        {
            return false;
        }
        inLiquid = false;
        // Given jump back when exiting liquid
        _doubleJumpActive = true;
        return true;
    }

    // Called when character enters liquid, acts as example of how environment effects can be present in controller
    public virtual bool EnterLiquid()
    {
        if (inLiquid)
        {
            return false;
        }
        inLiquid = true;
        _doubleJumpActive = true;
        // Entry damping scales both axes once, on entry only.
        _velocity *= waterMovement.entryDamping;
        return true;
    }

    public bool EnterIce()
    {
        if (onIce)
        {
            return false;
        }
        onIce = true;
        // Ice keeps 5% of the ground damping, so a damping of 20 becomes 1 and grounded speed
        // changes about twenty times more slowly.
        _currentGroundDamping = _originalGroundDamping * 0.05f;
        return true;
    }

    public bool ExitIce()
    {
        if (!onIce)
        {
            return false;
        }
        onIce = false;
        _currentGroundDamping = _originalGroundDamping;
        return true;
    }
}
