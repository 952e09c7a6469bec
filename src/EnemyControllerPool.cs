/*
 * Each behaviour class has a stack of idle controllers. Spawn maps the option to a class, then
 * pops an idle controller or creates a new one. Despawn pushes a controller onto its class's stack
 * by runtime type and creates the stack the first time. Options that share a class share one
 * stack.
 */
using System;
using System.Collections.Generic;
using GarvaRio;
using UnityEngine;

/// <summary>
/// Hands out enemy behaviours by EnemyOption, reusing despawned ones of the same class. Options
/// with no class of their own get the nearest one; the rest get a GenericTrooper.
/// </summary>
public class EnemyControllerPool : MonoBehaviour
{
    public static EnemyControllerPool Instance;

    private readonly Dictionary<Type, Stack<EnemyController>> _pools = new Dictionary<Type, Stack<EnemyController>>();

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Only this component is removed from the duplicate; its game object stays.
            Destroy(this);
            return;
        }
        Instance = this;
    }

    public EnemyController Spawn(EnemyOption option)
    {
        Type type = BehaviourFor(option);
        Stack<EnemyController> pool;
        if (_pools.TryGetValue(type, out pool) && pool.Count > 0)
        {
            // A reused controller keeps its last health and state until Initialize resets them.
            return pool.Pop();
        }
        // Every mapped class needs a public parameterless constructor.
        return (EnemyController)Activator.CreateInstance(type);
    }

    public void Despawn(EnemyController controller)
    {
        Stack<EnemyController> pool;
        if (!_pools.TryGetValue(controller.GetType(), out pool))
        {
            // Keyed by runtime type, so a controller returns to the stack that Spawn draws from
            // for its class.
            pool = _pools[controller.GetType()] = new Stack<EnemyController>();
        }
        pool.Push(controller);
    }

    private static Type BehaviourFor(EnemyOption option)
    {
        switch (option)
        {
            case EnemyOption.WompRat: return typeof(WompRat);
            case EnemyOption.Wampa: return typeof(Wampa);
            // EmperorGuard plays the Gamorrean's sounds.
            case EnemyOption.Gamorrean:
            case EnemyOption.EmperorGuard: return typeof(EmperorGuard);
            case EnemyOption.AstromechDroid: return typeof(AstromechDroid);
            case EnemyOption.Biketrooper: return typeof(BikeTrooper);
            case EnemyOption.ATSTDriver: return typeof(ATSTDriver);
            case EnemyOption.XWingPilot: return typeof(XWingPilot);
            case EnemyOption.EndorRebel:
            case EnemyOption.HothRebeltrooper:
            case EnemyOption.DeathstarRebelTrooper: return typeof(EndorRebel);
            case EnemyOption.DeathstarTrooper:
            case EnemyOption.Stormtrooper:
            case EnemyOption.Sandtrooper:
            case EnemyOption.Snowtrooper:
            case EnemyOption.Scouttrooper: return typeof(DeathstarTrooper);
            // Options not listed here, such as new ones, fall back to GenericTrooper.
            default: return typeof(GenericTrooper);
        }
    }
}
