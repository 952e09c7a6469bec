using UnityEngine;

/// <summary>
/// Empty tiles are never spawned through TilePool, so despawning them does nothing.
/// </summary>
public sealed class EmptyTile : Tile
{
	// Should not be called; empty tiles are not pooled.
	public override void Despawn()
	{
	}
}
