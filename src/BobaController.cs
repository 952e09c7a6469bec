/*
 * Replaces the normal double jump with a jetpack. CalculateVerticalVelocity runs each frame: it
 * cuts the jetpack when its thrust time is up or jump is no longer held, then handles launches,
 * ground jumps and the jetpack start, adds thrust or gravity and shortened-jump gravity, and
 * clamps the fall speed. The jetpack is used once per airtime. Turning it off calls back
 * SetDoubleJumpInactive, and landing or leaving liquid re-arms it.
 */
using UnityEngine;

public sealed class BobaController : CharacterMovementController2D
{
    public bool shouldTiltRocketTail => _normalizedHorizontalSpeed != 0;
    
    [SerializeField]
    private BobaJetpackController _jetpack;

    [SerializeField]
    private float _jetpackThrustDuration;

    [SerializeField]
    private float _jetpackForce;

    /// <summary>
    /// The Time.time value at which the running thrust is cut off.
    /// </summary>
    private float _jetpackExpirationTime;

    /// <summary>
    /// Cleared when the jetpack is used or turned off, and set again on landing or on leaving
    /// liquid. While it is false, the shortened-jump gravity is skipped.
    /// </summary>
    private bool _canUseJetpack;

    public override void OnEnable()
    {
        base.OnEnable();
        _jetpack.gameObject.SetActive(true);
    }

    public override void HandleBecameGrounded()
    {
        // do nothing
    }

    public override void HandleDoubleJumpPressed()
    {
        // do nothing
    }

    public override void HandleShotFired()
    {
        _animator.SetFloat(isShootingID, 1f);

        // On the ground while moving, only the shooting parameter is set. The Shoot state is
        // forced only while standing still or airborne.
        if (_normalizedHorizontalSpeed == 0f || !_controller.isGrounded)
        {
            _animator.Play("Shoot");
        }
    }

    public override void SetShotShouldEnd()
    {
        _animator.SetFloat(isShootingID, 0f);
    }

    public override void SetIsGrounded(bool isGrounded)
    {
        float grounded = isGrounded ? 1f : 0f;
        _animator.SetFloat(isGroundedID, grounded);
    }

    public override void SetDirection(float direction)
    {
        _animator.SetFloat(directionID, direction);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        _jetpack.gameObject.SetActive(false);
    }

    public void SetDoubleJumpInactive()
    {
        _canUseJetpack = false;
        _doubleJumpActive = false;
    }

    protected override void CalculateVerticalVelocity()
    {
        // if the jetpack is on...
        if (_jetpack.isOn)
        {
            // and we're out of fuel, or the player has released the jump button, turn it off
            if (Time.time >= _jetpackExpirationTime || !gameplayInput.JumpHeld)
            {
                _jetpack.Off();
            }
        }

        // allow the special double jump again in case we land 
        if (_controller.collisionState.becameGroundedThisFrame)
            _canUseJetpack = true;

        SetIsGrounded(_controller.isGrounded);
        // apply vertical launch if necessary - gravity will continue to be applied afterwards
        if (_verticalLaunchThisFrame)
        {
            _verticalLaunchThisFrame = false;
            // This is the speed that reaches the launch distance against gravity: a distance of 2
            // with gravity -25 gives sqrt(100) = 10. The early return skips jump input and gravity
            // for this frame.
            _velocity.y = _launchDirectionSignV * Mathf.Sqrt(2f * _verticalLaunchDist * -movement.gravity);
            SetIsGrounded(false);

            SetVerticalSpeed(_velocity.y);
            return;
        }

        // we want to know if the jump was pressed on this frame for gravity calculations
        bool jumpPressedThisFrame = false;
        if (gameplayInput.JumpPressedThisFrame)
        {
            if (_controller.isGrounded)
            {
                jumpPressedThisFrame = true;
                // This is the take-off speed that reaches jumpHeight: a height of 3 with gravity
                // -24 gives sqrt(144) = 12.
                _velocity.y = Mathf.Sqrt(2f * movement.jumpHeight * -movement.gravity);
                _isJumpingUp = true;
                _jumpStartPos = transform.localPosition.y;
                _jumpEndPos = _jumpStartPos + movement.jumpHeight;

                HandleJumpPressed();
                SoundManager.Instance.PlaySound(soundInfo.jump, soundInfo.mixChannel);
            }
            else if (_doubleJumpActive)
            {
                HandleDoubleJumpPressed();
                jumpPressedThisFrame = true;
                _doubleJumpActive = _canUseJetpack = false;
                _jetpack.On();
                // Thrust lasts _jetpackThrustDuration seconds from now, and the check at the top
                // of this method turns the jetpack off once that time passes.
                _jetpackExpirationTime = Time.time + _jetpackThrustDuration;
                _isJumpingUp = _isDoubleJumpingUp = true;
                SoundManager.Instance.PlaySound(soundInfo.doubleJump, soundInfo.mixChannel);
            }
        }

        if (_isJumpingUp && _velocity.y <= 0f)
        {
            _isJumpingUp = _isDoubleJumpingUp = false;
        }

        // apply jetpack thrust, stronger while falling
        if (_jetpack.isOn)
        {
            // Thrust is tripled while falling so it can stop a descent: a force of 30 at a 0.02 s
            // step adds 0.6 while rising but 1.8 while falling.
            float gravityIntensity = _velocity.y < 0f ? 3f : 1f;
            _velocity.y += _jetpackForce * Time.deltaTime * gravityIntensity;
        }
        else
        {
            // Only half gravity is applied on the take-off frame.
            _velocity.y += jumpPressedThisFrame ? movement.gravity * Time.deltaTime * 0.5f : movement.gravity * Time.deltaTime;
        }

        CalculateShortenedJumpVelocity();
        
        // clamp velocity to terminal velocity
        if (_velocity.y < movement.terminalVelocity)
        {
            _velocity.y = movement.terminalVelocity;
        }
        
        SetVerticalSpeed(_velocity.y);
    }

    protected override void CalculateShortenedJumpVelocity()
    {
        // Shortened-jump gravity applies only while rising from a ground jump, off the ground,
        // with the jetpack unused and still armed.
        if (!_isJumpingUp || _isDoubleJumpingUp || _jetpack.isOn || !_canUseJetpack || !(_velocity.y > 0f) || _controller.isGrounded)
        {
            return;
        }
        
        if (gameplayInput.JumpReleasedThisFrame)
        {
            // On the release frame this records the fraction of jump height reached, or 0 when
            // dynamic short-jump gravity is off. For example, a start of 0, an end of 3 and a
            // height of 1.5 give 0.5. The extra gravity starts on the next frame.
            _percentOfMaxJump = !movement.dynamicShortJumpGravity ?
                0 :
                (transform.localPosition.y - _jumpStartPos) / (_jumpEndPos - _jumpStartPos);
            return;
        }
        
        if (gameplayInput.JumpHeld)
        {
            return;
        }

        // The extra gravity shrinks the higher the jump was released: at 0.5, only half of
        // shortJumpGravityFactor times gravity is added.
        _velocity.y += (1f - _percentOfMaxJump) * movement.shortJumpGravityFactor * movement.gravity *  Time.deltaTime;

        // The clamp at zero lets this extra term end the rise but never start a fall.
        if (_velocity.y < 0f)
        {
            _velocity.y = 0f;
        }
    }
    
    public override bool ExitLiquid()
    {
        if (!base.ExitLiquid())
            return false;
        
        _canUseJetpack = true;
        return true;
    }

    public override bool EnterLiquid()
    {
        if (!base.EnterLiquid())
            return false;
        
        // Off also disarms the jetpack until the character leaves the liquid again.
        _jetpack.Off();
        return true;
    }
}
