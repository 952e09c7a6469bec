/*
 * Base class for pooled map tiles. EarlyAwake caches the transform and scales the renderer, and
 * PrepareSpawn parents the tile under the world wrapper and activates it. PrepareDespawn
 * deactivates the tile and clears the collider of a TileRenderer.
 */
using UnityEngine;
using GarvaRio;

public abstract class Tile : PoolableComponent
{
    public TileData data;
    
    public BaseTileRenderer renderer;
    
    protected const float _TileScale = 0.07769231f;

    public virtual void SetProject(Project p)
    {
        this.renderer.SetProject(p);
    }

    public override void EarlyAwake()
    {
        transform = gameObject.transform;
        // Z stays at 1 here; subclasses that need an even scale overwrite this after calling the
        // base.
        this.renderer.transform.localScale = new Vector3(_TileScale, _TileScale, 1f);
        spawned = false;
    }

    public override void PrepareSpawn()
    {
        spawned = true;
        transform.SetParent(GameplayController.Instance.worldWrapperTransform);
        gameObject.SetActive(true);
    }

    public override void PrepareDespawn()
    {
        spawned = false;
        gameObject.SetActive(false);
        if (this.renderer is TileRenderer)
        {
            ((TileRenderer)this.renderer).DeactivateAndClearCollider(true);
        }
    }
}
