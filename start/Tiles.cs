// The tile prefabs of TilePool and the effect and projectile prefabs of GameplayPool, as the tiles' scripts read them: a
// tile root with the Tile, its precise PolygonCollider2D (built when a body wakes the tile's collider trigger), a Renderer
// child (TileRenderer) and a ColliderTrigger child (BuildColliderTrigger). Damageable tiles carry a kinematic Rigidbody2D.
using System;
using TMPro;
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>
    /// Sets each prefab field of the pool from the shared tile shape that TilePrefab builds. Some
    /// prefabs then get an extra trigger child or a collider on their root.
    /// </summary>
    static void TilePools(TilePool pool)
    {
        pool.poolExpansionSize = 16;
        pool.hazardPrefab = HazardTilePrefab();
        pool.destructiblePrefab = TilePrefab<DestructibleTile>("Destructible", LayerManager.Destructible, true);
        pool.explosivePrefab = TilePrefab<ExplosiveTile>("Explosive", LayerManager.Destructible, true);
        pool.airJetPrefab = TilePrefab<AirJetTile>("AirJet", LayerManager.Ground, false);
        // The jet's trigger is 1 wide and 3 tall, with its centre 1.5 up, so it spans from the
        // tile's centre to 3 units above it.
        Trigger("Jet", pool.airJetPrefab.transform, LayerManager.AirJet, new Vector2(1f, 3f), new Vector2(0f, 1.5f));
        pool.keyedDoorPrefab = TilePrefab<KeyedDoorTile>("KeyedDoor", LayerManager.Ground, false);
        // The keyed door gets a second, trigger-only box of 1.5 by 1 on its root, beside its
        // polygon collider.
        var doorLock = pool.keyedDoorPrefab.AddComponent<BoxCollider2D>();
        (doorLock.isTrigger, doorLock.size) = (true, new Vector2(1.5f, 1f));
        pool.coinPrefab = PickupPrefab<CoinTile>("Coin");
        pool.terrainPrefab = TilePrefab<TerrainTile>("Terrain", LayerManager.Ground, false);
        pool.waterPrefab = LiquidPrefab<WaterTile>("Water");
        pool.quicksandPrefab = LiquidPrefab<QuicksandTile>("Quicksand");
        pool.sludgePrefab = LiquidPrefab<SludgeTile>("Sludge");
        pool.icePrefab = TilePrefab<IceTile>("Ice", LayerManager.Ground, false);
        // The ice's surface trigger is 1.1 tall, a tenth taller than its width.
        Trigger("IceSurface", pool.icePrefab.transform, IceLayer, new Vector2(1f, 1.1f), Vector2.zero);
        pool.enemyPrefabT1 = EnemyTilePrefab();
        // Unlike T1, tiers 2 and 3 use the generic tile shape with a kinematic body.
        pool.enemyPrefabT2 = TilePrefab<EnemyTileT2>("EnemyT2", LayerManager.Enemy, true);
        pool.enemyPrefabT3 = TilePrefab<EnemyTileT3>("EnemyT3", LayerManager.Enemy, true);
        pool.powerupHealthPrefab = PickupPrefab<PowerupHealthTile>("PowerupHealth");
        pool.powerupKeyPrefab = PickupPrefab<PowerupKeyTile>("PowerupKey");
        pool.powerupDetonatorPrefab = PickupPrefab<PowerupDetonatorTile>("PowerupDetonator");
        pool.powerupInvincibilityPrefab = PickupPrefab<PowerupInvincibilityTile>("PowerupInvincibility");
        pool.playerStartPrefab = PickupPrefab<PlayerStartTile>("PlayerStart");
        pool.playerEndPrefab = PickupPrefab<PlayerEndTile>("PlayerEnd");
        pool.storyPrefab = StoryTilePrefab();
    }

    // The layer of the ice surfaces and the hero's ice detector (Unity's built-in Water layer), which touch only each other.
    const int IceLayer = 4;
    const int AttackLayer = 2;
    /// <summary>
    /// The layer of both the hero's blaster bolt and the serenade projectile.
    /// </summary>
    const int HeroBoltLayer = 1;

    /// <summary>
    /// Builds the shared tile shape: a root with a polygon collider and, when damageable, a
    /// kinematic body; the Tile component; a Renderer child; and a ColliderTrigger child. Set
    /// writes the fields named by string. The trigger and the renderer reference each other, so all
    /// three Set calls between them are needed.
    /// </summary>
    static GameObject TilePrefab<T>(string name, int layer, bool damageable, Type rendererType = null) where T : Tile
    {
        var root = new GameObject(name, typeof(PolygonCollider2D)) { layer = layer };
        if (damageable) root.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        T tile = root.AddComponent<T>();
        var polygon = root.GetComponent<PolygonCollider2D>();
        polygon.enabled = false;
        // rendererType lets a subclass take the place of TileRenderer, as StoryTilePrefab does. A
        // type that doesn't derive from TileRenderer fails at the cast.
        var renderer = (TileRenderer)new GameObject("Renderer", typeof(MeshFilter), typeof(MeshRenderer), rendererType ?? typeof(TileRenderer)).GetComponent(rendererType ?? typeof(TileRenderer));
        renderer.transform.SetParent(root.transform, false);
        Set(renderer, "_meshFilter", renderer.GetComponent<MeshFilter>());
        Set(renderer, "_collider", polygon);
        tile.renderer = renderer;
        // The trigger has its own layer, and its 3 by 3 box reaches 1.5 units from the tile's
        // centre each way.
        var trigger = new GameObject("ColliderTrigger", typeof(BoxCollider2D), typeof(BuildColliderTrigger)) { layer = LayerManager.ColliderGenTrigger };
        trigger.transform.SetParent(root.transform, false);
        var box = trigger.GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(3f, 3f);
        Set(trigger.GetComponent<BuildColliderTrigger>(), "_tileRenderer", renderer);
        Set(trigger.GetComponent<BuildColliderTrigger>(), "_trigger", box);
        Set(renderer, "_colliderBuildTrigger", trigger.GetComponent<BuildColliderTrigger>());
        return root;
    }

    // An enemy: its own character controller and movement on the root, the voxel renderer, and the animator with the
    // receiver of its animation events.
    static GameObject EnemyTilePrefab()
    {
        // The enemy is built apart from TilePrefab: a CharacterController2D and a movement
        // controller on the root, stopped by the inanimate solid tiles' mask.
        var root = new GameObject("EnemyT1", typeof(CharacterController2D), typeof(EnemyMovementController)) { layer = LayerManager.Enemy };
        var tile = root.AddComponent<EnemyTileT1>();
        tile.controller = root.GetComponent<CharacterController2D>();
        tile.controller.platformMask = LayerManager.InanimateSolidTileMask;
        tile.sound = SoundOf(root, "EnemyHit");
        Set(tile, "_movementController", root.GetComponent<EnemyMovementController>());
        // A walk slow enough for the patrols' edge checks, made once a second, to see a drop before reaching it.
        root.GetComponent<EnemyMovementController>().movement.runSpeed = 1.2f;
        var renderer = new GameObject("Renderer", typeof(MeshFilter), typeof(MeshRenderer), typeof(EnemyRenderer)).GetComponent<EnemyRenderer>();
        renderer.transform.SetParent(root.transform, false);
        Set(renderer, "_meshFilter", renderer.GetComponent<MeshFilter>());
        var animator = new GameObject("Animator", typeof(Animator), typeof(EnemyAnimationEventReceiver));
        animator.transform.SetParent(root.transform, false);
        Set(renderer, "_animator", animator.GetComponent<Animator>());
        Set(tile, "_animEventReceiver", animator.GetComponent<EnemyAnimationEventReceiver>());
        tile.renderer = renderer;
        return root;
    }

    // A tile the hero passes through: its precise collider and a unit box on the root are triggers.
    static GameObject PickupPrefab<T>(string name) where T : Tile
    {
        // Pickups are on layer 0 and have no body. The unit box is the one a coin uses as its
        // collider.
        GameObject root = TilePrefab<T>(name, 0, false);
        root.GetComponent<PolygonCollider2D>().isTrigger = true;
        var box = root.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = Vector2.one;
        // The check is true only when T is or derives from CoinTile. The coin gets its clip, the
        // mesh renderer of its Renderer child, the unit box and its collider trigger.
        if (root.GetComponent<CoinTile>() is CoinTile coin)
        {
            coin.sound = SoundOf(root, "Coin");
            Set(coin, "_meshRenderer", coin.renderer.GetComponent<MeshRenderer>());
            Set(coin, "_collider", box);
            Set(coin, "_collisionTrigger", root.GetComponentInChildren<BuildColliderTrigger>());
        }
        // A powerup's clip is named after its prefab, for example "PowerupKey".
        if (root.GetComponent<PowerupTile>() is PowerupTile powerup) powerup.sound = SoundOf(root, name);
        return root;
    }

    static GameObject LiquidPrefab<T>(string name) where T : Tile
    {
        // Liquids are on the Liquid layer with a trigger collider, so bodies enter them instead of
        // resting on them.
        GameObject root = TilePrefab<T>(name, LayerManager.Liquid, false);
        root.GetComponent<PolygonCollider2D>().isTrigger = true;
        return root;
    }

    static GameObject HazardTilePrefab()
    {
        GameObject root = TilePrefab<HazardTile>("Hazard", LayerManager.Hazard, false);
        // The hazard's extra trigger is 1.1 square, a tenth larger than the tile, on the Hazard
        // layer.
        Trigger("HazardTrigger", root.transform, LayerManager.Hazard, new Vector2(1.1f, 1.1f), Vector2.zero);
        return root;
    }

    static GameObject StoryTilePrefab()
    {
        // The story tile's Renderer child carries StoryTileRenderer instead of TileRenderer, and
        // its particles go on the same object.
        GameObject root = TilePrefab<StoryTile>("Story", 0, false, typeof(StoryTileRenderer));
        root.GetComponent<PolygonCollider2D>().isTrigger = true;
        root.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var renderer = root.GetComponentInChildren<StoryTileRenderer>();
        renderer.particles = renderer.gameObject.AddComponent<ParticleSystem>();
        return root;
    }

    /// <summary>
    /// Returns the box so that callers can add components to its object, as the enemy bolt's
    /// deflection does.
    /// </summary>
    static BoxCollider2D Trigger(string name, Transform parent, int layer, Vector2 size, Vector2 offset)
    {
        var go = new GameObject(name, typeof(BoxCollider2D)) { layer = layer };
        go.transform.SetParent(parent, false);
        var box = go.GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = size;
        box.offset = offset;
        return box;
    }

    /// <summary>
    /// The clip is one silent second, played through MixChannels[1], the game-effects group.
    /// </summary>
    static Sound SoundOf(GameObject go, string clip)
    {
        var sound = go.AddComponent<Sound>();
        sound.clip = Clip(clip, 1);
        sound.mixChannel = MixChannels[1];
        return sound;
    }

    // GameplayPool's prefabs: the pooled effects and projectiles, with the parts their scripts read.
    static void EffectPools(GameplayPool pool)
    {
        // GameplayPool grows in steps of 4, where TilePool uses 16.
        pool.poolExpansionSize = 4;
        pool.cpParticlesPrefab = new GameObject("CheckpointEffect", typeof(ParticleSystem), typeof(CheckpointEffect));
        Set(pool.cpParticlesPrefab.GetComponent<CheckpointEffect>(), "_particles", pool.cpParticlesPrefab.GetComponent<ParticleSystem>());
        pool.explosionPrefab = Effect<ExplosionEffect>("Explosion");
        pool.deathPrefab = Effect<EnemyDeathExplosion>("EnemyDeathExplosion");
        pool.lightningHitPrefab = Effect<EmperorLightningHit>("LightningHit");
        pool.boltPrefab = Projectile<BlasterBolt>("BlasterBolt");
        pool.boltPrefab.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        // The enemy bolt's deflect collider: on the Enemy layer, where the hero's melee finds it; the bolt's body passes its
        // trigger messages to the bolt, so it stays clear of the floor and of the shooter at the muzzle.
        Set(Trigger("Deflection", pool.boltPrefab.transform, LayerManager.Enemy, new Vector2(0.5f, 0.5f), Vector2.zero).gameObject.AddComponent<BlasterBoltDeflection>(),
            "_bolt", pool.boltPrefab.GetComponent<BlasterBolt>());
        pool.playerBoltPrefab = Projectile<PlayerBlasterBolt>("PlayerBlasterBolt");
        // The player bolt's one Sound serves both as its shot sound and as its lightsaber-deflect
        // sound.
        pool.playerBoltPrefab.layer = HeroBoltLayer;
        var bolt = pool.playerBoltPrefab.GetComponent<PlayerBlasterBolt>();
        (bolt.spriteRenderer, bolt.sound) = (pool.playerBoltPrefab.GetComponent<SpriteRenderer>(), pool.playerBoltPrefab.GetComponent<Sound>());
        Set(bolt, "_collider2D", pool.playerBoltPrefab.GetComponent<Collider2D>());
        Set(bolt, "_lightsaberDeflectSound", bolt.sound);
        pool.arrowPrefab = Projectile<EwokArrow>("EwokArrow");
        pool.rockPrefab = Projectile<EwokRock>("EwokRock");
        // The rock's body uses Unity's default dynamic type, not kinematic like the bolt's.
        pool.rockPrefab.AddComponent<Rigidbody2D>();
        pool.droopPrefab = Projectile<DroopySerenade>("DroopySerenade");
        pool.droopPrefab.layer = HeroBoltLayer;
        Set(pool.droopPrefab.GetComponent<DroopySerenade>(), "_notes", new[] { Clip("Note1", 1), Clip("Note2", 1) });
        Set(pool.droopPrefab.GetComponent<DroopySerenade>(), "_collider2D", pool.droopPrefab.GetComponent<Collider2D>());
        pool.detonatorPrefab = Projectile<ThermalDetonator>("ThermalDetonator");
        var detonator = pool.detonatorPrefab.GetComponent<ThermalDetonator>();
        Set(detonator, "_rigidbody", pool.detonatorPrefab.AddComponent<Rigidbody2D>());
        Set(detonator, "_animator", pool.detonatorPrefab.AddComponent<Animator>());
        // Unlike the other projectiles, the detonator's circle is solid, so its dynamic body
        // collides with solid colliders.
        pool.detonatorPrefab.GetComponent<CircleCollider2D>().isTrigger = false;
        (detonator.charge, detonator.explode, detonator.tink, detonator.mixChannel) = (Clip("Charge", 2), Clip("Explode", 1), Clip("Tink", 1), MixChannels[1]);
        pool.lightningPrefab = new GameObject("EmperorLightning", typeof(Animator), typeof(EmperorLightningFadeOut));
        // The animator controller comes from Resources by path; Resources.Load gives null if
        // nothing is there.
        pool.lightningPrefab.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("HeroControllers/EmperorLightning");
        Set(pool.lightningPrefab.GetComponent<EmperorLightningFadeOut>(), "_animator", pool.lightningPrefab.GetComponent<Animator>());
    }

    static GameObject Effect<T>(string name) where T : PoolableComponent
    {
        var go = new GameObject(name, typeof(ParticleSystem), typeof(T));
        Set(go.GetComponent<T>(), "_particles", go.GetComponent<ParticleSystem>());
        return go;
    }

    static GameObject Projectile<T>(string name) where T : PoolableComponent
    {
        // A projectile is a 0.2-radius trigger circle with a Sound named after it. The Sound is
        // added before T, so the GetComponent<Sound> used on the player bolt finds it.
        var go = new GameObject(name, typeof(CircleCollider2D));
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        go.GetComponent<CircleCollider2D>().radius = 0.2f;
        SoundOf(go, name);
        go.AddComponent<T>();
        return go;
    }
}
