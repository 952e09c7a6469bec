/// <summary>
/// Tile with no behavior of its own (no block config makes one); Despawn returns it to its own pool.
/// </summary>
public sealed class PowerupInvincibilityTile : Tile
{
    public override void Despawn()
    {
        TilePool.Instance.Despawn<PowerupInvincibilityTile>(this, TilePool.PowerupInvincibilityPool);
    }
}
