/// <summary>
/// Despawning sends this tile back onto TilePool's shared ice stack for reuse.
/// </summary>
public sealed class IceTile : Tile
{
	public override void Despawn()
	{
        TilePool.Instance.Despawn<IceTile>(this, TilePool.IcePool);
	}
}
