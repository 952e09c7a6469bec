/*
 * Creates the lightsaber collision child on each enable and hands its collider provider to the
 * melee controller, destroying the child on disable. It also overrides liquid entry, double jump
 * and melee handling on the animator.
 */
using UnityEngine;

public sealed class LukeController : CharacterMovementController2D
{
    [SerializeField]
    private GameObject _collisionPrefab;

    private GameObject _collisionObject;

    [SerializeField]
    private MeleeController _meleeController;

    public override void OnEnable()
    {
        base.OnEnable();

        _collisionObject = Instantiate(_collisionPrefab, transform);
        _collisionObject.transform.localPosition = Vector3.zero;

        LightsaberAttackCollision collisionManager = _collisionObject.GetComponent<LightsaberAttackCollision>();
        _meleeController.SetLightsaberCollisionManager(collisionManager);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        Destroy(_collisionObject);
    }

    public override bool EnterLiquid()
    {
        if (!base.EnterLiquid())
        {
            return false;
        }

        // Entering liquid in the air outside a melee forces the Jump state and cancels a pending
        // double jump.
        if (!_controller.isGrounded && !_animator.GetBool(meleeID))
        {
            _animator.SetBool(doubleJumpPressedID, false);
            _animator.Play("Jump");
        }

        return true;
    }

    public override void HandleDoubleJumpPressed()
    {
        // Double jump is ignored during a melee.
        if (!_animator.GetBool(meleeID))
        {
            _animator.SetBool(doubleJumpPressedID, true);
        }
    }

    public override void HandleMeleePressed()
    {
        // Any horizontal input picks the moving attack, with no ground check.
        if (_normalizedHorizontalSpeed != 0)
        {
            _animator.Play("Moving Attack", 0, 0f);
        }
        else
        {
            _animator.Play("Stationary Attack", 0, 0f);
        }

        _animator.SetBool(doubleJumpPressedID, false); //cancel double jump
    }

    public override void HandleMeleeEnded()
    {
        _animator.SetBool(meleeID, false);
        _animator.SetBool(doubleJumpPressedID, false);
    }
}
