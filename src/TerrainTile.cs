/// <summary>
/// Plain tile whose Despawn returns it to the terrain pool.
/// </summary>
public sealed class TerrainTile : Tile
{
    public override void Despawn()
    {
        TilePool.Instance.Despawn<TerrainTile>(this, TilePool.TerrainPool);
    }
}
