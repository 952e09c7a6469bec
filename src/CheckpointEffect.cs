using UnityEngine;

/// <summary>
/// The particles of a checkpoint story tile, pooled by GameplayPool; the tile despawns it.
/// </summary>
public class CheckpointEffect : PoolableComponent
{
    [SerializeField]
    private ParticleSystem _particles;

    public ParticleSystem GetParticles()
    {
        return _particles;
    }

    public override void EarlyAwake()
    {
        transform = gameObject.transform;
        spawned = false;
    }

    public override void PrepareSpawn()
    {
        spawned = true;
        gameObject.SetActive(true);
    }

    public override void PrepareDespawn()
    {
        spawned = false;
        gameObject.SetActive(false);
    }

    public override void Despawn()
    {
        GameplayPool.Instance.DespawnCheckpointEffect(this);
    }
}
