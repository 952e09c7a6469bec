/*
 * Tracks whether the player stands on ice. Entering any trigger calls EnterIce on the current
 * player movement. ExitIce is called only after checking that the box no longer overlaps any ice
 * collider.
 */
using UnityEngine;

public class IceDetector : MonoBehaviour
{
    private static Collider2D[] _CollisionResults = new Collider2D[4];

    [SerializeField]
    private BoxCollider2D _boxCollider2D;

    [SerializeField]
    private CharacterSwapController _swapController;

    [SerializeField]
    private ContactFilter2D _iceContactFilter;

    private Collider2D[] _collisionResults;

    private void Awake()
    {
        _collisionResults = _CollisionResults;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        _swapController.playerMovement.EnterIce();
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Crossing from one ice tile to the next still finds an overlap here, so ExitIce is
        // skipped. Results go into a shared static four-slot buffer.
        if (_boxCollider2D.OverlapCollider(_iceContactFilter, _collisionResults) > 0) return;

        _swapController.playerMovement.ExitIce();
    }
}
