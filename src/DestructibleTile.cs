/// <summary>
/// A block that any hit breaks; it stays broken in the map state.
/// </summary>
public sealed class DestructibleTile : UsableTile, ITakeDamage
{
    public void HandleHit(int damageAmount)
    {
        Use();
    }

    public override void Despawn()
    {
        TilePool.Instance.Despawn<DestructibleTile>(this, TilePool.DestructiblePool);
    }
}
