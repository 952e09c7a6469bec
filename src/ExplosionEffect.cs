/// <summary>
/// The burst where a bolt, a note or a bomb goes off: an enemy death burst that returns to its own pool.
/// </summary>
public class ExplosionEffect : EnemyDeathExplosion
{
    public override void Despawn()
    {
        GameplayPool.Instance.DespawnExplosionEffect(this);
    }
}
