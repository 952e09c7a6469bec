/*
 * A serializable record for one tile, built from its type, project, grid cell, rotation in degrees
 * and config. It maps the cell straight to a world position and looks up the rotation and its
 * inverse from fixed tables. A new tile starts unloaded and marked to respawn.
 */
using UnityEngine;
using GarvaRio;

[System.Serializable]
public class TileData
{
    /// <summary>
    /// Entries are indexed by degrees divided by 90, so 0, 90, 180 and 270 map to 0 through 3.
    /// </summary>
    private static Quaternion[] _RotationLookup = new Quaternion[] { Quaternion.Euler(0, 0, 0), Quaternion.Euler(0, 0, 90f), Quaternion.Euler(0, 0, 180f), Quaternion.Euler(0, 0, 270f) };
	private static Quaternion[] _CounterRotations = new Quaternion[] { Quaternion.Euler(0, 0, 0), Quaternion.Euler(0, 0, -90f), Quaternion.Euler(0, 0, -180f), Quaternion.Euler(0, 0, -270f) };
	
    public TileType type { get; private set; }
    public Project project;
	public WorldPos2D streamingIndex;
    public Vector3 position;
	public Quaternion rotation;
    public Quaternion counterRotation;
    public ConfigData config;
	public bool hasBeenLoadedOnce;
	public bool isLoaded;
	public bool shouldRespawn;
	
	public TileData(TileType t, Project p, int tileIndexX, int tileIndexY, int zRotation, ConfigData config)
	{
		type = t;
		project = p;
		streamingIndex = new WorldPos2D(tileIndexX, tileIndexY);
		// Grid indices become world units one to one, so cell (3, 5) sits at (3, 5, 0).
		position = new Vector3( tileIndexX, tileIndexY, 0.0f);
		// Integer division gives 3 for 270 and 0 for 45. Values such as 360 or -90 give indices
		// outside the four entries.
		rotation = _RotationLookup[zRotation/90];
        counterRotation = _CounterRotations[zRotation / 90];
        this.config = config;
		isLoaded = false;
		shouldRespawn = true;
	}
}
