using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Singleton holding one static stack per tile type; each stack is prefilled from inspector sizes
/// and grows by the shared poolExpansionSize.
/// </summary>
public class TilePool : MonoBehaviour
{
    public static TilePool Instance;
    // Hazard pool
    public int poolExpansionSize;
    public GameObject hazardPrefab;
    public int hazardPoolSize;
    public static Stack<HazardTile> HazardPool { get; private set; }
    // Destructible pool
    public GameObject destructiblePrefab;
    public int destructiblePoolSize;
    public static Stack<DestructibleTile> DestructiblePool { get; private set; }
    // Explosive pool
    public GameObject explosivePrefab;
    public int explosivePoolSize;
    public static Stack<ExplosiveTile> ExplosivePool { get; private set; }
    // AirJet pool
    public GameObject airJetPrefab;
    public int airJetPoolSize;
    public static Stack<AirJetTile> AirJetPool { get; private set; }
    // KeyedDoor pool
    public GameObject keyedDoorPrefab;
    public int keyedDoorPoolSize;
    public static Stack<KeyedDoorTile> KeyedDoorPool { get; private set; }
    // Coin pool
    public GameObject coinPrefab;
    public int coinPoolSize;
    public static Stack<CoinTile> CoinPool { get; private set; }
    // Terrain pool
    public GameObject terrainPrefab;
    public int terrainPoolSize;
    public static Stack<TerrainTile> TerrainPool { get; private set; }
    // Water pool
    public GameObject waterPrefab;
    public int waterPoolSize;
    public static Stack<WaterTile> WaterPool { get; private set; }
    // Ice pool
    public GameObject icePrefab;
    public int icePoolSize;
    public static Stack<IceTile> IcePool { get; private set; }
    public GameObject quicksandPrefab;
    public int quicksandPoolSize;
    public static Stack<QuicksandTile> QuicksandPool { get; private set; }
    // Sludge pool
    public GameObject sludgePrefab;
    public int sludgePoolSize;
    public static Stack<SludgeTile> SludgePool { get; private set; }
    // Enemy T1 pool
    public GameObject enemyPrefabT1;
    public int enemyPoolSizeT1;
    public static Stack<EnemyTileT1> EnemyPoolT1 { get; private set; }
    // Enemy T2 pool
    public GameObject enemyPrefabT2;
    public int enemyPoolSizeT2;
    public static Stack<EnemyTileT2> EnemyPoolT2 { get; private set; }
    // Enemy T3 pool
    public GameObject enemyPrefabT3;
    public int enemyPoolSizeT3;
    public static Stack<EnemyTileT3> EnemyPoolT3 { get; private set; }
    // Powerup Health pool
    public GameObject powerupHealthPrefab;
    public int powerupHealthPoolSize;
    public static Stack<PowerupHealthTile> PowerupHealthPool { get; private set; }
    // Powerup Key pool
    public GameObject powerupKeyPrefab;
    public int powerupKeyPoolSize;
    public static Stack<PowerupKeyTile> PowerupKeyPool { get; private set; }
    // Powerup Detonator pool
    public GameObject powerupDetonatorPrefab;
    public int powerupDetonatorPoolSize;
    public static Stack<PowerupDetonatorTile> PowerupDetonatorPool { get; private set; }
    // Powerup Invincibility pool
    public GameObject powerupInvincibilityPrefab;
    public int powerupInvincibilityPoolSize;
    public static Stack<PowerupInvincibilityTile> PowerupInvincibilityPool { get; private set; }
    // Player start pool
    public GameObject playerStartPrefab;
    public int playerStartPoolSize;
    public static Stack<PlayerStartTile> PlayerStartPool { get; private set; }
    // Story pool
    public GameObject storyPrefab;
    public int storyPoolSize;
    public static Stack<StoryTile> StoryPool { get; private set; }
    // Player end pool
    public GameObject playerEndPrefab;
    public int playerEndPoolSize;
    public static Stack<PlayerEndTile> PlayerEndPool { get; private set; }
    // Hierarchy transform
    private Transform transform;

    #region Initialization

    private void Awake()
    {
        // Only the duplicate component is destroyed; the first instance keeps the static stacks.
        if (Instance != null && Instance != this)
        {
            Debug.Log("Instance of TilePool already exists. Destroying the duplicate.");
            Destroy(this);
            return;
        }

        // InitComplete is static, so the stacks are built only once even if Awake runs again.
        if (InitComplete) return;
        Instance = this;
        transform = gameObject.transform;

        Initialize();
        InitComplete = true;
    }

    public static bool InitComplete;

    // Initializes the pools for all the different components, setting them all as inactive. 
    private void Initialize()
    {
        // Hazard
        HazardPool = new Stack<HazardTile>(hazardPoolSize);
        AllocateObjectsForPool(HazardPool, hazardPoolSize);
        // Destructible
        DestructiblePool = new Stack<DestructibleTile>(destructiblePoolSize);
        ExplosivePool = new Stack<ExplosiveTile>(explosivePoolSize);
        AirJetPool = new Stack<AirJetTile>(airJetPoolSize);
        KeyedDoorPool = new Stack<KeyedDoorTile>(keyedDoorPoolSize);
        AllocateObjectsForPool(DestructiblePool, destructiblePoolSize);
        AllocateObjectsForPool(ExplosivePool, explosivePoolSize);
        AllocateObjectsForPool(AirJetPool, airJetPoolSize);
        AllocateObjectsForPool(KeyedDoorPool, keyedDoorPoolSize);
        // Coin
        CoinPool = new Stack<CoinTile>(coinPoolSize);
        AllocateObjectsForPool(CoinPool, coinPoolSize);
        // Terrain
        TerrainPool = new Stack<TerrainTile>(terrainPoolSize);
        AllocateObjectsForPool(TerrainPool, terrainPoolSize);
        WaterPool = new Stack<WaterTile>(waterPoolSize);
        IcePool = new Stack<IceTile>(icePoolSize);
        QuicksandPool = new Stack<QuicksandTile>(quicksandPoolSize);
        SludgePool = new Stack<SludgeTile>(sludgePoolSize);
        AllocateObjectsForPool(WaterPool, waterPoolSize);
        AllocateObjectsForPool(IcePool, icePoolSize);
        AllocateObjectsForPool(QuicksandPool, quicksandPoolSize);
        AllocateObjectsForPool(SludgePool, sludgePoolSize);

        // Enemy
        EnemyPoolT1 = new Stack<EnemyTileT1>(enemyPoolSizeT1);
        EnemyPoolT2 = new Stack<EnemyTileT2>(enemyPoolSizeT2);
        EnemyPoolT3 = new Stack<EnemyTileT3>(enemyPoolSizeT3);
        AllocateObjectsForPool(EnemyPoolT1, enemyPoolSizeT1);
        AllocateObjectsForPool(EnemyPoolT2, enemyPoolSizeT2);
        AllocateObjectsForPool(EnemyPoolT3, enemyPoolSizeT3);

        // Powerups
        PowerupHealthPool = new Stack<PowerupHealthTile>(powerupHealthPoolSize);
        PowerupKeyPool = new Stack<PowerupKeyTile>(powerupKeyPoolSize);
        PowerupDetonatorPool = new Stack<PowerupDetonatorTile>(powerupDetonatorPoolSize);
        PowerupInvincibilityPool = new Stack<PowerupInvincibilityTile>(powerupInvincibilityPoolSize);
        AllocateObjectsForPool(PowerupHealthPool, powerupHealthPoolSize);
        AllocateObjectsForPool(PowerupKeyPool, powerupKeyPoolSize);
        AllocateObjectsForPool(PowerupDetonatorPool, powerupDetonatorPoolSize);
        AllocateObjectsForPool(PowerupInvincibilityPool, powerupInvincibilityPoolSize);
        // Player Start
        PlayerStartPool = new Stack<PlayerStartTile>(playerStartPoolSize);
        // Story
        StoryPool = new Stack<StoryTile>(storyPoolSize);
        // Player End
        PlayerEndPool = new Stack<PlayerEndTile>(playerEndPoolSize);
        AllocateObjectsForPool(PlayerStartPool, playerStartPoolSize);
        AllocateObjectsForPool(StoryPool, storyPoolSize);
        AllocateObjectsForPool(PlayerEndPool, playerEndPoolSize);
    }

    // Helper method to allocate new tile objects
    private void AllocateObjectsForPool<T>(Stack<T> pool, int capacity) where T : Tile
    {
        // Load a prefab from assets and cache it
        GameObject loadedAssetPrefab = GetTilePrefab<T>();

        // Add one new instance of the loaded asset prefab into the global pool stack  
        for (int i = 0; i < capacity; i++)
        {
            // Instantiate the loaded asset
            GameObject go = Instantiate(loadedAssetPrefab);
            go.name = loadedAssetPrefab.name;
            // Cache the instance's entity component
            T instancedComponent = go.GetComponent<T>();
            // EarlyAwake runs while the object is still active, before it is stored inactive.
            instancedComponent.EarlyAwake();
            // Unused tiles sit under the pool's own transform, away from the gameplay hierarchy.
            instancedComponent.transform.SetParent(transform);
            // Set it to inactive
            go.SetActive(false);
            // Push this component onto the stack
            pool.Push(instancedComponent);
        }
    }

    #endregion 

    // Spawns a tile of the given type from its pool.
    public Tile Spawn(TileType type)
    {
        // All four air jet directions share one pool; direction must come from data set after
        // spawning.
        switch (type)
        {
            case TileType.Hazard:
                return Spawn(HazardPool);
            // Destructible
            case TileType.Destructible:
                return Spawn(DestructiblePool);
            // Explosive
            case TileType.Explosive:
                return Spawn(ExplosivePool);
            // AirJet
            case TileType.AirJetUp:
            case TileType.AirJetDown:
            case TileType.AirJetLeft:
            case TileType.AirJetRight:
                return Spawn(AirJetPool);
            // KeyedDoor
            case TileType.KeyedDoor:
                return Spawn(KeyedDoorPool);
            // Coin
            case TileType.Coin:
                return Spawn(CoinPool);
            // Terrain
            case TileType.Terrain:
                return Spawn(TerrainPool);
            case TileType.Water:
                return Spawn(WaterPool);
            case TileType.Ice:
                return Spawn(IcePool);
            case TileType.Quicksand:
                return Spawn(QuicksandPool);
            case TileType.Sludge:
                return Spawn(SludgePool);
            // Enemy
            case TileType.EnemyT1:
                return Spawn(EnemyPoolT1);
            case TileType.EnemyT2:
                return Spawn(EnemyPoolT2);
            case TileType.EnemyT3:
                return Spawn(EnemyPoolT3);
            // Powerups
            case TileType.PowerupHealth:
                return Spawn(PowerupHealthPool);
            case TileType.PowerupKey:
                return Spawn(PowerupKeyPool);
            case TileType.PowerupDetonator:
                return Spawn(PowerupDetonatorPool);
            case TileType.PowerupInvincibility:
                return Spawn(PowerupInvincibilityPool);
            // Player Start
            case TileType.PlayerStart:
                return Spawn(PlayerStartPool);
            // Story
            case TileType.Story:
                return Spawn(StoryPool);
            // Player End
            case TileType.PlayerEnd:
                return Spawn(PlayerEndPool);
        }
        // Types with no pool, such as EmptyTile, return null, so callers must handle null.
        return null;
    }

    // Generic Spawn method. This is a template that gets passed a specific stack
    public T Spawn<T>(Stack<T> pool) where T : Tile
    {
        // If the pool is empty, allocate some new tile into it
        if (pool.Count == 0)
        {
            // Load a prefab from assets and cache it
            GameObject loadedAssetPrefab = GetTilePrefab<T>();

            // Add one new instance of the loaded asset prefab into the global pool stack  
            for (int i = 0; i < poolExpansionSize; i++)
            {
                // Instantiate the loaded asset
                GameObject go = Instantiate(loadedAssetPrefab);
                go.name = loadedAssetPrefab.name;
                // Cache the instance's entity component
                T instancedComponent = go.GetComponent<T>();
                instancedComponent.EarlyAwake();
                instancedComponent.transform.SetParent(transform);
                // Set it to inactive
                go.SetActive(false);
                // Push this component onto the stack
                pool.Push(instancedComponent);
            }
        }

        // Pop the top item off the pool stack.
        T t = pool.Pop();

        // Perform necessary preparations.
        t.PrepareSpawn();

        return t;
    }

    // Tile Despawn method. This is a template that gets passed a specific stack
    public void Despawn<T>(T tile, Stack<T> pool) where T : Tile
    {
        // Disable this object, set its position, orientation, and velocity to whatever default we need.
        tile.PrepareDespawn();

        // Parent the instance away so it doesn't clutter up the hierarchy during gameplay.
        tile.transform.SetParent(transform);

        // Push the newly despawned item back onto the stack.
        pool.Push(tile);
    }

    /// <summary>
    /// Maps a tile component type to its inspector prefab; the type must match exactly, and a
    /// subclass falls through to null.
    /// </summary>
    public GameObject GetTilePrefab<T>() where T : Tile {
        System.Type type = typeof(T);

        if (type == typeof(HazardTile)) {
            return hazardPrefab;
        } else if (type == typeof(DestructibleTile)) {
            return destructiblePrefab;
        } else if (type == typeof(ExplosiveTile)) {
            return explosivePrefab;
        } else if (type == typeof(AirJetTile)) {
            return airJetPrefab;
        } else if (type == typeof(KeyedDoorTile)) {
            return keyedDoorPrefab;
        } else if (type == typeof(CoinTile)) {
            return coinPrefab;
        } else if (type == typeof(TerrainTile)) {
            return terrainPrefab;
        } else if (type == typeof(WaterTile)) {
            return waterPrefab;
        } else if (type == typeof(IceTile)) {
            return icePrefab;
        } else if (type == typeof(QuicksandTile)) {
            return quicksandPrefab;
        } else if (type == typeof(SludgeTile)) {
            return sludgePrefab;
        } else if (type == typeof(EnemyTileT1)) {
            return enemyPrefabT1;
        } else if (type == typeof(EnemyTileT2)) {
            return enemyPrefabT2;
        } else if (type == typeof(EnemyTileT3)) {
            return enemyPrefabT3;
        } else if (type == typeof(PowerupHealthTile)) {
            return powerupHealthPrefab;
        } else if (type == typeof(PowerupKeyTile)) {
            return powerupKeyPrefab;
        } else if (type == typeof(PowerupDetonatorTile)) {
            return powerupDetonatorPrefab;
        } else if (type == typeof(PowerupInvincibilityTile)) {
            return powerupInvincibilityPrefab;
        } else if (type == typeof(PlayerStartTile)) {
            return playerStartPrefab;
        } else if (type == typeof(StoryTile)) {
            return storyPrefab;
        } else if (type == typeof(PlayerEndTile)) {
            return playerEndPrefab;
        } else {
            return null;
        }
    }
}
