using UnityEngine;

/// <summary>
/// A tile that is used once (broken, opened or picked up). State 1 in the map state means used:
/// its children hide and its triggers turn off; state 0 shows it again.
/// </summary>
public abstract class UsableTile : Tile, IHaveState
{
    private byte _state;

    public int stateIdentifier { get; set; }
    public event NotifyStateChange onStateChanged;

    public void SetState(byte state)
    {
        _state = state;
        bool shown = state == 0;
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(shown);
        foreach (Collider2D c in GetComponents<Collider2D>())
            if (c.isTrigger) c.enabled = shown;
        if (!shown && this.renderer is TileRenderer)
            ((TileRenderer)this.renderer).DeactivateAndClearCollider(false);
        if (onStateChanged != null) { onStateChanged(this); }
    }

    public byte GetState()
    {
        return _state;
    }

    /// <returns> false if the tile was already used </returns>
    protected bool Use()
    {
        if (_state == 1)
            return false;
        SetState(1);
        return true;
    }
}
