/// <summary>
/// Sends this tile back to TilePool's PlayerEndPool when it despawns.
/// </summary>
public sealed class PlayerEndTile : Tile
{
    public override void Despawn()
    {
        TilePool.Instance.Despawn<PlayerEndTile>(this, TilePool.PlayerEndPool);
    }
}
