/*
 * Creates the lightsaber collision child on each enable and hands its collider provider to the
 * melee controller, destroying the child on disable. It also overrides double jump and melee
 * handling on the animator.
 */
using UnityEngine;

public sealed class VaderController : CharacterMovementController2D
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

    public override void HandleDoubleJumpPressed()
    {
        // The double-jump bool is set even during a melee.
        _animator.SetBool(doubleJumpPressedID, true);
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
        // Ending a melee clears both the melee and double-jump bools.
        _animator.SetBool(meleeID, false);
        _animator.SetBool(doubleJumpPressedID, false);
    }
}
