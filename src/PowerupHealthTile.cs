/// <summary>
/// Powerup tile whose Apply passes healthAmount to the player movement's health handler; despawning
/// returns it to the health pool.
/// </summary>
public sealed class PowerupHealthTile : PowerupTile
{
    public int healthAmount = 1;

    protected override void Apply(PlayerController player)
    {
        player.swapController.playerMovement.HandleHealthPowerup(healthAmount);
    }

    public override void Despawn()
    {
        TilePool.Instance.Despawn<PowerupHealthTile>(this, TilePool.PowerupHealthPool);
    }
}
