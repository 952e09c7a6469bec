/// <summary>
/// Picked up once, adds keyAmount keys to the hero's inventory; despawning returns it to its own
/// pool.
/// </summary>
public sealed class PowerupKeyTile : PowerupTile
{
    public int keyAmount = 1;

    protected override void Apply(PlayerController player)
    {
        player.inventory.AddKeys(keyAmount);
    }

    public override void Despawn()
    {
        TilePool.Instance.Despawn<PowerupKeyTile>(this, TilePool.PowerupKeyPool);
    }
}
