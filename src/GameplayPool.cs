/*
 * Keeps prewarmed, inactive copies of eleven kinds of gameplay effects and projectiles so they can
 * be reused during play instead of being created and destroyed each time. On the first Awake the
 * component registers itself as the shared Instance. It then builds one static stack per kind and
 * fills each stack with its configured number of inactive copies, all parented under this object.
 * Callers take an object with a Spawn method, which grows that stack by poolExpansionSize when it
 * is empty and then calls PrepareSpawn. They give it back with the matching Despawn method, which
 * calls PrepareDespawn, reparents the object here and pushes it. Spawn and Despawn read instance
 * fields, so callers reach them through Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameplayPool : MonoBehaviour {

#region --- Attributes ---
#region --- Singleton ---
    /// <summary>
    /// Set in Awake only by the instance that builds the pools; a duplicate never overwrites it.
    /// </summary>
    public static GameplayPool Instance;
#endregion
    #region --- Component Cache ---
    /// <summary>
    /// Shadows the inherited transform property inside this class. Every pooled object is parented
    /// to it, so it must be assigned before Initialize runs; while it is still null, SetParent
    /// would leave new objects at the scene root.
    /// </summary>
    private Transform transform;
    #endregion

    #region --- Pool Expansion ---
    /// <summary>
    /// Number of new copies a Spawn method creates when its stack is empty. With a value of zero or
    /// less nothing is created, and the following Pop on the empty stack throws
    /// InvalidOperationException.
    /// </summary>
    public int poolExpansionSize;
    #endregion

    #region --- CheckpointParticles ---
    
    /// <summary>
    /// Each pool pairs a prefab, an initial count and a static stack, and the prefab must carry the
    /// component type that the stack holds.
    /// </summary>
    public GameObject cpParticlesPrefab;
    public int cpParticlesPoolSize;
    /// <summary>
    /// Static, so any code can read the stack without a reference to this component. A stack hands
    /// out the most recently returned object first, and it stays null until Initialize runs.
    /// </summary>
    public static Stack<CheckpointEffect> CpParticlesPool { get; private set; }

    #endregion

    #region --- ExplosionEffect ---
    public GameObject explosionPrefab;
    public int explosionPoolSize;
    public static Stack<ExplosionEffect> ExplosionPool { get; private set; }

    #endregion

    #region --- EnemyDeathEffect ---

    public GameObject deathPrefab;
    public int deathPoolSize;
    public static Stack<EnemyDeathExplosion> DeathPool { get; private set; }

    #endregion

    #region --- BlasterBolt ---

    public GameObject boltPrefab;
    public int boltPoolSize;
    public static Stack<BlasterBolt> BoltPool { get; private set; }

    #endregion

    #region --- PlayerBlasterBolt ---

    public GameObject playerBoltPrefab;
    public int playerBoltPoolSize;
    public static Stack<PlayerBlasterBolt> PlayerBoltPool { get; private set; }

    #endregion

    #region --- EwokArrow ---

    public GameObject arrowPrefab;
    public int arrowPoolSize;
    public static Stack<EwokArrow> ArrowPool { get; private set; }

    #endregion

    #region --- EwokRock ---

    public GameObject rockPrefab;
    public int rockPoolSize;
    public static Stack<EwokRock> RockPool { get; private set; }

    #endregion

    #region --- ThermalDetonator ---

    public GameObject detonatorPrefab;
    public int detonatorPoolSize;
    public static Stack<ThermalDetonator> DetonatorPool { get; private set; }

    #endregion

    #region --- Lightning ---

    /// <summary>
    /// Lightning uses two separate pools, one for the fade-out effect and one for the hit effect,
    /// each with its own prefab, count and Spawn/Despawn pair.
    /// </summary>
    public GameObject lightningPrefab;
    public int lightningPoolSize;
    public static Stack<EmperorLightningFadeOut> LightningPool { get; private set; }

    #endregion

    #region --- LightningHit ---

    public GameObject lightningHitPrefab;
    public int lightningHitPoolSize;
    public static Stack<EmperorLightningHit> LightningHitPool { get; private set; }

    #endregion

    #region --- DroopySerenade ---

    public GameObject droopPrefab;
    public int droopPoolSize;
    public static Stack<DroopySerenade> DroopPool { get; private set; }

    #endregion

    /// <summary>
    /// Static and set once the pools are built; nothing in this class clears it. It stops a later
    /// instance from building the stacks again, which would replace the existing stacks and the
    /// objects still sitting in them.
    /// </summary>
    public static bool InitComplete = false;
#endregion

#region --- Unity Functions ---
    /// <summary>
    /// The steps run in a fixed order: the duplicate check, then the InitComplete guard, then
    /// claiming Instance, caching the transform and building the pools.
    /// </summary>
    private void Awake() {
        //-- Singleton
        if (Instance != null && Instance != this) {
            Debug.Log("Instance of GameplayPool already exists. Destroying the duplicate.");
            // Destroy(this) removes only this component and leaves its GameObject in the scene;
            // the return keeps the duplicate away from the shared stacks.
            Destroy(this);
            return;
        }
        // Reached when no live Instance exists but the pools were already built, for example after
        // the first instance was destroyed; this component then neither claims Instance nor builds
        // new stacks.
        if (InitComplete)
            return;
        Instance = this;
        //-- Setup the rest
        transform = gameObject.transform;
        // Initialize parents every copy to the cached transform, so it must come after the
        // assignment above.
        Initialize();
        InitComplete = true;
    }
#endregion

#region --- Pools Initialization ---

    /// <summary>
    /// Each stack is created with its configured size as its initial capacity and then filled to
    /// exactly that size, so no stack has to grow while it is prewarmed.
    /// </summary>
    private void Initialize() {
        //-- Checkpoint Effect
        CpParticlesPool = new Stack<CheckpointEffect>(cpParticlesPoolSize);
        AllocateObjectsForPool(CpParticlesPool, cpParticlesPrefab, cpParticlesPoolSize);
        //-- Explosion Effect
        ExplosionPool = new Stack<ExplosionEffect>(explosionPoolSize);
        AllocateObjectsForPool(ExplosionPool, explosionPrefab, explosionPoolSize);
        //-- Death Explosion
        DeathPool = new Stack<EnemyDeathExplosion>(deathPoolSize);
        AllocateObjectsForPool(DeathPool, deathPrefab, deathPoolSize);
        //-- Blaster Bolt
        BoltPool = new Stack<BlasterBolt>(boltPoolSize);
        AllocateObjectsForPool(BoltPool, boltPrefab, boltPoolSize);
        //-- Player Blaster Bolt
        PlayerBoltPool = new Stack<PlayerBlasterBolt>(playerBoltPoolSize);
        AllocateObjectsForPool(PlayerBoltPool, playerBoltPrefab, playerBoltPoolSize);
        //-- Ewok Arrow
        ArrowPool = new Stack<EwokArrow>(arrowPoolSize);
        AllocateObjectsForPool(ArrowPool, arrowPrefab, arrowPoolSize);
        //-- Ewok Rock
        RockPool = new Stack<EwokRock>(rockPoolSize);
        AllocateObjectsForPool(RockPool, rockPrefab, rockPoolSize);
        //-- Thermal Detonator
        DetonatorPool = new Stack<ThermalDetonator>(detonatorPoolSize);
        AllocateObjectsForPool(DetonatorPool, detonatorPrefab, detonatorPoolSize);
        //-- Emperor Lightning
        LightningPool = new Stack<EmperorLightningFadeOut>(lightningPoolSize);
        AllocateObjectsForPool(LightningPool, lightningPrefab, lightningPoolSize);
        LightningHitPool = new Stack<EmperorLightningHit>(lightningHitPoolSize);
        AllocateObjectsForPool(LightningHitPool, lightningHitPrefab, lightningHitPoolSize);
        //-- Droopy
        DroopPool = new Stack<DroopySerenade>(droopPoolSize);
        AllocateObjectsForPool(DroopPool, droopPrefab, droopPoolSize);
    }

    /// <summary>
    /// Fills a stack with capacity inactive copies of prefab; a capacity of zero or less leaves the
    /// stack empty, and the first Spawn for that kind then expands it. The PoolableComponent
    /// constraint is what lets EarlyAwake be called on T.
    /// </summary>
    private void AllocateObjectsForPool<T>(Stack<T> pool, GameObject prefab, int capacity) where T : PoolableComponent {
        for (int i = 0; i < capacity; i++) {
            GameObject newGO = Instantiate(prefab);
            // Instantiate adds a "(Clone)" suffix to the copy's name; resetting the name keeps
            // pooled objects named like their prefab.
            newGO.name = prefab.name;
            // Returns null if the prefab has no T component, and the EarlyAwake call below then
            // throws NullReferenceException.
            T newPoolableComponent = newGO.GetComponent<T>();
            // Runs while the new copy is still active, before it is hidden and stored.
            newPoolableComponent.EarlyAwake();
            newPoolableComponent.transform.SetParent(transform);
            // Every object waits in its stack deactivated until a Spawn method hands it out.
            newGO.SetActive(false);
            pool.Push(newPoolableComponent);
        }
    }

    #endregion
    
#region --- Effect control functions ---
    /// <summary>
    /// Worked example: with explosionPoolSize 10 and poolExpansionSize 5, the eleventh spawn with
    /// no despawns in between finds the stack empty. It creates 5 copies, pops one and leaves 4.
    /// </summary>
    public ExplosionEffect SpawnExplosionEffect() {
        if (ExplosionPool.Count == 0) {
            // Repeats the steps of AllocateObjectsForPool inline. Copies added here stay in the
            // stack for good, so a pool never shrinks back to its initial size.
            for (int i = 0; i < poolExpansionSize; i++) {
                GameObject newGO = Instantiate(explosionPrefab);
                newGO.name = explosionPrefab.name;
                ExplosionEffect component = newGO.GetComponent<ExplosionEffect>();
                component.EarlyAwake();
                component.transform.SetParent(transform);
                newGO.SetActive(false);
                ExplosionPool.Push(component);
            }
        }
        // Once popped, the object belongs to the caller until it is passed to
        // DespawnExplosionEffect.
        ExplosionEffect explosion = ExplosionPool.Pop();
        explosion.PrepareSpawn();
        return explosion;
    }

    /// <summary>
    /// Each spawned object must come back exactly once. The stack does not check for duplicates, so
    /// pushing the same object twice would let two later spawns receive the same instance.
    /// </summary>
    public void DespawnExplosionEffect(ExplosionEffect explosion) {
        explosion.PrepareDespawn();
        // Moves the object back under the pool root, because the caller may have reparented it
        // while it was in use.
        explosion.transform.SetParent(transform);
        // A returned object goes on top of the stack, so the next SpawnExplosionEffect hands this
        // same object out again.
        ExplosionPool.Push(explosion);
    }
#endregion

#region --- Checkpoint Effect Management ---

    /// <summary>
    /// Checkpoint particles follow the same flow as explosions: grow the stack when it is empty,
    /// pop, then PrepareSpawn.
    /// </summary>
    public CheckpointEffect SpawnCheckpointEffect() {
        if (CpParticlesPool.Count == 0) {
            for (int i = 0; i < poolExpansionSize; i++) {
                GameObject newGO = Instantiate(cpParticlesPrefab);
                newGO.name = cpParticlesPrefab.name;
                CheckpointEffect newParticles = newGO.GetComponent<CheckpointEffect>();
                newParticles.EarlyAwake();
                newParticles.transform.SetParent(transform);
                newGO.SetActive(false);
                CpParticlesPool.Push(newParticles);
            }
        }
        CheckpointEffect cpParticles = CpParticlesPool.Pop();
        cpParticles.PrepareSpawn();
        return cpParticles;
    }

    /// <summary>
    /// Reverses the spawn: PrepareDespawn runs first, then the object is reparented and pushed.
    /// </summary>
    public void DespawnCheckpointEffect(CheckpointEffect cpParticles) {
        cpParticles.PrepareDespawn();
        cpParticles.transform.SetParent(transform);
        CpParticlesPool.Push(cpParticles);
    }

#endregion

#region --- EnemyDeath Effect Management ---

    /// <summary>
    /// Enemy death effects; an empty stack grows by poolExpansionSize before the pop, as in every
    /// Spawn method here.
    /// </summary>
    public EnemyDeathExplosion SpawnDeathEffect() {
        if (DeathPool.Count == 0) {
            for (int i = 0; i < poolExpansionSize; i++) {
                GameObject newGO = Instantiate(deathPrefab);
                newGO.name = deathPrefab.name;
                EnemyDeathExplosion newEffect = newGO.GetComponent<EnemyDeathExplosion>();
                newEffect.EarlyAwake();
                newEffect.transform.SetParent(transform);
                newGO.SetActive(false);
                DeathPool.Push(newEffect);
            }
        }
        EnemyDeathExplosion explosion = DeathPool.Pop();
        explosion.PrepareSpawn();
        return explosion;
    }

    public void DespawnDeathEffect(EnemyDeathExplosion explosion) {
        explosion.PrepareDespawn();
        explosion.transform.SetParent(transform);
        DeathPool.Push(explosion);
    }

#endregion

#region --- Blaster Bolt Management ---

    /// <summary>
    /// Enemy bolts have their own prefab and stack, separate from the player bolts handed out by
    /// SpawnPlayerBolt.
    /// </summary>
    public BlasterBolt SpawnBolt() {
        if (BoltPool.Count == 0) {
            for (int i = 0; i < poolExpansionSize; i++) {
                GameObject newGO = Instantiate(boltPrefab);
                newGO.name = boltPrefab.name;
                BlasterBolt newBolt = newGO.GetComponent<BlasterBolt>();
                newBolt.EarlyAwake();
                newBolt.transform.SetParent(transform);
                newGO.SetActive(false);
                BoltPool.Push(newBolt);
            }
        }
        BlasterBolt bolt = BoltPool.Pop();
        bolt.PrepareSpawn();
        return bolt;
    }

    /// <summary>
    /// PrepareDespawn runs before the push, so the bolt is reset before it can be handed out again.
    /// </summary>
    public void DespawnBolt(BlasterBolt bolt) {
        bolt.PrepareDespawn();
        bolt.transform.SetParent(transform);
        BoltPool.Push(bolt);
    }

#endregion

#region --- Player Blaster Bolt Management ---

    /// <summary>
    /// Player bolts draw only from PlayerBoltPool and must be returned through DespawnPlayerBolt,
    /// not DespawnBolt.
    /// </summary>
    public PlayerBlasterBolt SpawnPlayerBolt() {
        if (PlayerBoltPool.Count == 0) {
            for (int i = 0; i < poolExpansionSize; i++) {
                GameObject newGO = Instantiate(playerBoltPrefab);
                newGO.name = playerBoltPrefab.name;
                PlayerBlasterBolt newBolt = newGO.GetComponent<PlayerBlasterBolt>();
                newBolt.EarlyAwake();
                newBolt.transform.SetParent(transform);
                newGO.SetActive(false);
                PlayerBoltPool.Push(newBolt);
            }
        }
        PlayerBlasterBolt bolt = PlayerBoltPool.Pop();
        bolt.PrepareSpawn();
        return bolt;
    }

    public void DespawnPlayerBolt(PlayerBlasterBolt bolt) {
        bolt.PrepareDespawn();
        bolt.transform.SetParent(transform);
        PlayerBoltPool.Push(bolt);
    }
#endregion

#region --- Ewok Arrow Management ---

    /// <summary>
    /// Arrows use the same grow-then-pop steps, with arrowPrefab as the source of new copies.
    /// </summary>
    public EwokArrow SpawnEwokArrow() {
        if (ArrowPool.Count == 0) {
            for (int i = 0; i < poolExpansionSize; i++) {
                GameObject newGO = Instantiate(arrowPrefab);
                newGO.name = arrowPrefab.name;
                EwokArrow newArrow = newGO.GetComponent<EwokArrow>();
                newArrow.EarlyAwake();
                newArrow.transform.SetParent(transform);
                newGO.SetActive(false);
                ArrowPool.Push(newArrow);
            }
        }
        EwokArrow arrow = ArrowPool.Pop();
        arrow.PrepareSpawn();
        return arrow;
    }

    public void DespawnEwokArrow(EwokArrow arrow) {
        arrow.PrepareDespawn();
        arrow.transform.SetParent(transform);
        ArrowPool.Push(arrow);
    }

#endregion

#region --- Ewok Rock Management ---

    /// <summary>
    /// Rocks have their own stack; the copies that an expansion adds stay in RockPool once
    /// returned.
    /// </summary>
    public EwokRock SpawnEwokRock() {
        if (RockPool.Count == 0) {
            for (int i = 0; i < poolExpansionSize; i++) {
                GameObject newGO = Instantiate(rockPrefab);
                newGO.name = rockPrefab.name;
                EwokRock newRock = newGO.GetComponent<EwokRock>();
                newRock.EarlyAwake();
                newRock.transform.SetParent(transform);
                newGO.SetActive(false);
                RockPool.Push(newRock);
            }
        }
        EwokRock rock = RockPool.Pop();
        rock.PrepareSpawn();
        return rock;
    }

    public void DespawnEwokRock(EwokRock rock) {
        rock.PrepareDespawn();
        rock.transform.SetParent(transform);
        RockPool.Push(rock);
    }

#endregion

#region --- Thermal Detonator ---

    /// <summary>
    /// Detonators are created from detonatorPrefab when the stack is empty, and PrepareSpawn is
    /// called on the popped one.
    /// </summary>
    public ThermalDetonator SpawnDetonator() {
        if (DetonatorPool.Count == 0) {
            for (int i = 0; i < poolExpansionSize; i++) {
                GameObject newGO = Instantiate(detonatorPrefab);
                newGO.name = detonatorPrefab.name;
                ThermalDetonator newDetonator = newGO.GetComponent<ThermalDetonator>();
                newDetonator.EarlyAwake();
                newDetonator.transform.SetParent(transform);
                newGO.SetActive(false);
                DetonatorPool.Push(newDetonator);
            }
        }
        ThermalDetonator detonator = DetonatorPool.Pop();
        detonator.PrepareSpawn();
        return detonator;
    }

    /// <summary>
    /// The parameter is the detonator being returned; after reparenting it sits on top of
    /// DetonatorPool.
    /// </summary>
    public void DespawnDetonator(ThermalDetonator thermalDetonator) {
        thermalDetonator.PrepareDespawn();
        thermalDetonator.transform.SetParent(transform);
        DetonatorPool.Push(thermalDetonator);
    }

#endregion

#region --- Emperor Lightning ---

    /// <summary>
    /// Lightning fade-out effects come from LightningPool only; hit effects are handed out
    /// separately by SpawnLightningHit.
    /// </summary>
    public EmperorLightningFadeOut SpawnLightning() {
        if (LightningPool.Count == 0) {
            for (int i = 0; i < poolExpansionSize; i++) {
                GameObject newGO = Instantiate(lightningPrefab);
                newGO.name = lightningPrefab.name;
                EmperorLightningFadeOut newLightning = newGO.GetComponent<EmperorLightningFadeOut>();
                newLightning.EarlyAwake();
                newLightning.transform.SetParent(transform);
                newGO.SetActive(false);
                LightningPool.Push(newLightning);
            }
        }
        EmperorLightningFadeOut lightning = LightningPool.Pop();
        lightning.PrepareSpawn();
        return lightning;
    }

    public void DespawnLightning(EmperorLightningFadeOut lightning) {
        lightning.PrepareDespawn();
        lightning.transform.SetParent(transform);
        LightningPool.Push(lightning);
    }

    /// <summary>
    /// Hit effects grow their own stack by poolExpansionSize, independent of LightningPool.
    /// </summary>
    public EmperorLightningHit SpawnLightningHit() {
        if (LightningHitPool.Count == 0) {
            for (int i = 0; i < poolExpansionSize; i++) {
                GameObject newGO = Instantiate(lightningHitPrefab);
                newGO.name = lightningHitPrefab.name;
                EmperorLightningHit newLightningHit = newGO.GetComponent<EmperorLightningHit>();
                newLightningHit.EarlyAwake();
                newLightningHit.transform.SetParent(transform);
                newGO.SetActive(false);
                LightningHitPool.Push(newLightningHit);
            }
        }
        EmperorLightningHit lightningHit = LightningHitPool.Pop();
        lightningHit.PrepareSpawn();
        return lightningHit;
    }

    public void DespawnLightningHit(EmperorLightningHit lightningHit) {
        lightningHit.PrepareDespawn();
        lightningHit.transform.SetParent(transform);
        LightningHitPool.Push(lightningHit);
    }

#endregion

#region --- Droopy Serenade ---

    /// <summary>
    /// Droopy serenade objects follow the same contract, with droopPrefab as the source of new
    /// copies.
    /// </summary>
    public DroopySerenade SpawnDroopySerenade() {
        if (DroopPool.Count == 0) {
            for (int i = 0; i < poolExpansionSize; i++) {
                GameObject newGO = Instantiate(droopPrefab);
                newGO.name = droopPrefab.name;
                DroopySerenade newDroopySerenade = newGO.GetComponent<DroopySerenade>();
                newDroopySerenade.EarlyAwake();
                newDroopySerenade.transform.SetParent(transform);
                newGO.SetActive(false);
                DroopPool.Push(newDroopySerenade);
            }
        }
        DroopySerenade droopySerenade = DroopPool.Pop();
        droopySerenade.PrepareSpawn();
        return droopySerenade;
    }

    /// <summary>
    /// Returns the serenade to DroopPool after PrepareDespawn and reparenting, ready for the next
    /// SpawnDroopySerenade.
    /// </summary>
    public void DespawnDroopySerenade(DroopySerenade serenade) {
        serenade.PrepareDespawn();
        serenade.transform.SetParent(transform);
        DroopPool.Push(serenade);
    }

#endregion
}
