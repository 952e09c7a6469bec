/*
 * Pooled level backdrop: InitForLevel swaps in a texture built from the level's background colors,
 * while the spawn and despawn hooks keep the spawned flag and the object's active state in step.
 */
using GarvaRio;
using UnityEngine;

/// <summary>
/// A room's background picture behind its 13 by 13 tiles, pooled by LevelBackgroundPool.
/// </summary>
public class LevelBackground : PoolableComponent
{
    [SerializeField]
    private MeshRenderer _meshRenderer;

    public void InitForLevel(Level level)
    {
        // The texture from the previous InitForLevel is destroyed before a new one is made, so
        // reusing a pooled background does not pile up textures.
        Destroy(_meshRenderer.material.mainTexture);
        _meshRenderer.material.mainTexture = UIBoard.ToTexture(level.levelBackground.colors);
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
        LevelBackgroundPool.Instance.Despawn(this);
    }
}
