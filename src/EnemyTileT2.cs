/// <summary>
/// Sends this tile back to TilePool's EnemyPoolT2 when it despawns.
/// </summary>
public sealed class EnemyTileT2 : Tile
{
    public override void Despawn()
    {
        TilePool.Instance.Despawn<EnemyTileT2>(this, TilePool.EnemyPoolT2);
    }
}
