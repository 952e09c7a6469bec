/// <summary>
/// Despawning sends this tile back onto TilePool's shared water stack for reuse.
/// </summary>
public sealed class WaterTile : Tile
{
	public override void Despawn()
	{
        TilePool.Instance.Despawn<WaterTile>(this, TilePool.WaterPool);
	}
}
