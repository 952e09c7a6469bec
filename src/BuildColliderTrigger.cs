using UnityEngine;

/// <summary>
/// A trigger around a tile: when a body comes near, the tile's precise collider is built and this
/// trigger turns off until the tile lets the collider go.
/// </summary>
public class BuildColliderTrigger : MonoBehaviour
{
    [SerializeField]
    private TileRenderer _tileRenderer;

    [SerializeField]
    private BoxCollider2D _trigger;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // A tile that has not drawn yet (a body was near as it appeared) draws first, as the
        // streaming does under the hero's feet.
        if (_tileRenderer.enabled)
            _tileRenderer.Refresh();
        if (_tileRenderer.ActivateCollider())
            _trigger.enabled = false;
    }

    public void EnableTriggerCollider()
    {
        _trigger.enabled = true;
    }

    /// <returns> false while a body still overlaps the trigger's area, else re-enables it </returns>
    public bool TryEnable()
    {
        Vector2 half = Vector2.Scale(_trigger.size, transform.lossyScale) * 0.5f;
        Vector2 centre = transform.TransformPoint(_trigger.offset);
        if (Physics2D.OverlapArea(centre - half, centre + half, 1 << LayerManager.Player | 1 << LayerManager.Enemy) != null)
            return false;
        EnableTriggerCollider();
        return true;
    }
}
