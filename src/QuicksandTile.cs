/// <summary>
/// Despawning sends this tile back onto TilePool's shared quicksand stack for reuse.
/// </summary>
public sealed class QuicksandTile : Tile
{
	public override void Despawn()
	{
        TilePool.Instance.Despawn<QuicksandTile>(this, TilePool.QuicksandPool);
	}
}
