/*
 * Variant controller that sets the float shooting parameter and plays the Shoot state only when
 * airborne or standing still. It writes the grounded state as both a bool and a float.
 */
using UnityEngine;

public sealed class DroopyController : CharacterMovementController2D
{
    public override void HandleShotFired()
    {
        _animator.SetFloat(isShootingID, 1);
        SetDoubleJumpPressed(false);
        if (!_controller.isGrounded || _normalizedHorizontalSpeed == 0.0f)
        {
            _animator.Play("Shoot");
        }
    }

    public override void SetShotShouldEnd()
    {
        _animator.SetFloat(isShootingID, 0);
    }

    public override void SetIsGrounded(bool isGrounded)
    {
        _animator.SetBool(isGroundedID, isGrounded);
        var groundedFloat = isGrounded ? 1.0f : 0.0f;
        _animator.SetFloat(isGroundedFloatID, groundedFloat);
    }

    public override void HandleDoubleJumpPressed()
    {
        _animator.SetBool(doubleJumpPressedID, true);
    }
}
