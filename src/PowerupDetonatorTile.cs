/// <summary>
/// Powerup tile whose Apply gives the player bombAmount bombs; despawning returns it to the
/// detonator pool.
/// </summary>
public sealed class PowerupDetonatorTile : PowerupTile
{
    public int bombAmount = 5;

    protected override void Apply(PlayerController player)
    {
        player.inventory.AddBombs(bombAmount);
    }

    public override void Despawn()
    {
        TilePool.Instance.Despawn<PowerupDetonatorTile>(this, TilePool.PowerupDetonatorPool);
    }
}
