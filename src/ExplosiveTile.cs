using UnityEngine;

/// <summary>
/// A block that blows up when hit, hurting what is around it as a thermal detonator does.
/// </summary>
public sealed class ExplosiveTile : UsableTile, ITakeDamage
{
    private const float _ExplosionRadius = 1.5f;
    private const int _Damage = 10;

    public void HandleHit(int damageAmount)
    {
        if (!Use())
            return;

        GameDepsController.Instance.ShakeCamera();
        ExplosionEffect explosion = GameplayPool.Instance.SpawnExplosionEffect();
        explosion.transform.localPosition = transform.localPosition;
        foreach (Collider2D hit in Physics2D.OverlapCircleAll(transform.position, _ExplosionRadius, LayerManager.DetonatorDamageMask))
        {
            ITakeDamage target = hit.GetComponent<ITakeDamage>();
            if (target != null)
                target.HandleHit(_Damage);
        }
    }

    public override void Despawn()
    {
        TilePool.Instance.Despawn<ExplosiveTile>(this, TilePool.ExplosivePool);
    }
}
