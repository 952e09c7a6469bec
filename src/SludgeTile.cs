/*
 * Despawning sends this tile back onto TilePool's shared sludge stack for reuse.
 */
using UnityEngine;

public sealed class SludgeTile : Tile
{
	public override void Despawn()
	{
        TilePool.Instance.Despawn<SludgeTile>(this, TilePool.SludgePool);
	}
}
