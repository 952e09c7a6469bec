/*
 * Adds lightsaber melee to the 2D character movement controller. Each enable spawns a collision
 * object as a child and hands its LightsaberAttackCollision to the melee controller, and each
 * disable destroys it, so every enable gets a fresh instance. Melee and double-jump input then
 * drive animator states and flags.
 */
using UnityEngine;

public sealed class AnakinController : CharacterMovementController2D
{
    [SerializeField]
    private GameObject _collisionPrefab;

    [SerializeField]
    private MeleeController _meleeController;

    private GameObject _collisionObject;

    public override void OnEnable()
    {
        base.OnEnable();
        
        _collisionObject = Instantiate(_collisionPrefab, transform);
        _collisionObject.transform.localPosition = Vector3.zero;
        var lightsaberAttackCollision = _collisionObject.GetComponent<LightsaberAttackCollision>();
        _meleeController.SetLightsaberCollisionManager(lightsaberAttackCollision);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        
        Destroy(_collisionObject);
    }

    public override void HandleDoubleJumpPressed()
    {
        _animator.SetBool(doubleJumpPressedID, true);
    }

    public override void HandleMeleePressed()
    {
        if (_normalizedHorizontalSpeed == 0f)
        {
            // A normalized time of 0 restarts the attack from its first frame even if it is
            // already playing. Only a horizontal speed of exactly zero picks the stationary
            // attack.
            _animator.Play("Stationary Attack", 0, 0f);
        }
        else
        {
            _animator.Play("Moving Attack", 0, 0f);
        }
        
        _animator.SetBool(doubleJumpPressedID, false);
    }

    public override void HandleMeleeEnded()
    {
        _animator.SetBool(meleeID, false);
        _animator.SetBool(doubleJumpPressedID, false);
    }
}
