using UnityEngine;

/* 
 *  Attach this script to a child GameObject of player that has a trigger collider. This component will detect
 *  entry in/exit from liquids and notify the CharacterSwapController.
 */
public class LiquidDetector : MonoBehaviour
{
    [SerializeField]
    private CircleCollider2D _circleCollider;

    [SerializeField]
    private CharacterSwapController _swapController;

    [SerializeField]
    private ContactFilter2D _liquidContactFilter;

    private Collider2D[] _collisionResults;

    /// <summary>
    /// One static buffer is shared by every detector; OverlapCollider fills it with at most 4
    /// results.
    /// </summary>
    private static Collider2D[] _CollisionResults = new Collider2D[4];

    private void Awake()
    {
        _collisionResults = _CollisionResults;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        _swapController.playerMovement.EnterLiquid();
    }

    /// <summary>
    /// Exit only takes effect once no liquid overlaps any longer, so leaving one of two overlapping
    /// liquids keeps the player in liquid.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (_circleCollider.OverlapCollider(_liquidContactFilter, _collisionResults) > 0)
            return;

        _swapController.playerMovement.ExitLiquid();
    }
}
