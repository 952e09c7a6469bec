/// <summary>
/// Sends this tile back to TilePool's HazardPool when it despawns.
/// </summary>
public sealed class HazardTile : Tile
{
    public override void Despawn()
    {
        TilePool.Instance.Despawn<HazardTile>(this, TilePool.HazardPool);
    }
}
