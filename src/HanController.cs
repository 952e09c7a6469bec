/*
 * Drives the shooting and grounded animator parameters for this character on top of the base
 * movement controller.
 */
using UnityEngine;

public sealed class HanController : CharacterMovementController2D
{
    public override void HandleShotFired()
    {
        _animator.SetFloat(isShootingID, 1);
        if (!_controller.isGrounded || _normalizedHorizontalSpeed == 0)
        {
            _animator.Play("Shoot");
        }
    }

    public override void SetShotShouldEnd()
    {
        // Clears the same shooting parameter through its string name instead of the cached id.
        _animator.SetFloat("isShooting", 0);
    }

    public override void SetIsGrounded(bool isGrounded)
    {
        base.SetIsGrounded(isGrounded);
        float groundValue = isGrounded ? 1f : 0f;
        _animator.SetFloat(isGroundedFloatID, groundValue);
    }
}
