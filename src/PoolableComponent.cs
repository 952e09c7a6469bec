/*
 * Abstract base for pooled components: a spawned flag, a transform field, and spawn and despawn
 * hooks that subclasses implement.
 */
using UnityEngine;

public abstract class PoolableComponent : MonoBehaviour
{
    [HideInInspector]
    public bool spawned;

    [HideInInspector]
    public Transform transform;

    public abstract void EarlyAwake();

    public abstract void PrepareSpawn();

    public abstract void PrepareDespawn();

    public abstract void Despawn();
}
