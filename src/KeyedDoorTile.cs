using UnityEngine;

/// <summary>
/// A door that opens for good when the hero reaches its lock trigger holding a key, using the key.
/// </summary>
public sealed class KeyedDoorTile : UsableTile
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer != LayerManager.Player || GetState() == 1)
            return;
        if (GameplayController.Instance.player.inventory.UseKeys(1))
            Use();
    }

    public override void Despawn()
    {
        TilePool.Instance.Despawn<KeyedDoorTile>(this, TilePool.KeyedDoorPool);
    }
}
