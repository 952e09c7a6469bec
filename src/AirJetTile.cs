/// <summary>
/// Returns this air jet tile to TilePool's air jet pool when it despawns.
/// </summary>
public sealed class AirJetTile : Tile
{
    public override void Despawn()
    {
        TilePool.Instance.Despawn<AirJetTile>(this, TilePool.AirJetPool);
    }
}
