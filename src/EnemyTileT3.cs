/// <summary>
/// Sends this tile back to TilePool's EnemyPoolT3 when it despawns.
/// </summary>
public sealed class EnemyTileT3 : Tile
{
    public override void Despawn()
    {
        TilePool.Instance.Despawn<EnemyTileT3>(this, TilePool.EnemyPoolT3);
    }
}
