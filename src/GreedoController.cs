/*
 * Drives the shooting, grounded and liquid-jump animator parameters for this character on top of
 * the base movement controller.
 */
using UnityEngine;

public sealed class GreedoController : CharacterMovementController2D
{
    public override void HandleShotFired()
    {
        _animator.SetFloat(isShootingID, 1f);
        // The Shoot state is forced only when airborne or standing still; otherwise only the float
        // parameter changes.
        if (!_controller.isGrounded || _normalizedHorizontalSpeed == 0)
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
        base.SetIsGrounded(isGrounded);
        float groundValue = isGrounded ? 1f : 0f;
        _animator.SetFloat(isGroundedFloatID, groundValue);
    }

    /// <summary>
    /// Jumping in liquid counts as leaving the ground and plays the double-jump animation and
    /// sound.
    /// </summary>
    public override void HandleJumpPressedInLiquid()
    {
        SetIsGrounded(false);
        _animator.SetBool(doubleJumpPressedID, true);
        SoundManager.Instance.PlaySound(soundInfo.doubleJump, soundInfo.mixChannel);
    }
}
