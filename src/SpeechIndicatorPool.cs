using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Singleton pool of inactive speech indicators; starts with 12 and grows by 12 unless the
/// inspector changes these values.
/// </summary>
public class SpeechIndicatorPool : MonoBehaviour
{
    public static SpeechIndicatorPool Instance;
    // Speech indicator pool
    public static Stack<SpeechIndicator> pool { get; private set; }
    // Hierarchy transform
    private Transform transform;

    #region Initialization

    private void Awake()
    {
        // Only the duplicate component is destroyed, so the first instance keeps ownership of the
        // static stack.
        if (Instance != null && Instance != this)
        {
            Debug.Log("Instance of SpeechIndicatorPool already exists. Destroying the duplicate.");
            Destroy(this);
            return;
        }
        // InitComplete is static, so later Awake calls do not allocate the pool a second time.
        if (InitComplete) return;

        Instance = this;
        transform = gameObject.transform;

        Initialize();
        InitComplete = true;
    }

    // Pool sizes
    public int poolExpansionSize = 12;
    public GameObject prefab;
    public int poolSize = 12;
    public static bool InitComplete;

    private void Initialize()
    {
        pool = new Stack<SpeechIndicator>(poolSize);

        AllocateObjectsForPool(pool, prefab, poolSize);
    }
 
    // Helper method to allocate new pool objects
    private void AllocateObjectsForPool<T>(Stack<T> pool, GameObject prefab, int capacity)
    {
        for (int i = 0; i < capacity; i++)
        {
            // The type parameter and arguments are not used for allocation; objects come from
            // prefab and go onto the static pool.
            AddItemToPool();
        }
    }


    private void AddItemToPool()
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        go.name = prefab.name;
        SpeechIndicator instancedComponent = go.GetComponent<SpeechIndicator>();
        // EarlyAwake records showScale from the prefab while the object still has its prefab
        // scale.
        instancedComponent.EarlyAwake();
        instancedComponent.transform.SetParent(transform);
        go.SetActive(false);

        pool.Push(instancedComponent);
    }

    #endregion

    public SpeechIndicator Spawn()
    {
        // A poolExpansionSize of zero or less adds nothing, and the Pop below then throws on the
        // empty stack.
        if (pool.Count == 0)
        {
            Debug.Log("Pool is empty. Instantiating new pool objects.");
            for (int i = 0; i < poolExpansionSize; i++)
            {
                AddItemToPool();
            }
        }

        SpeechIndicator indicator = pool.Pop();
        indicator.PrepareSpawn();
        return indicator;
    }

    public void Despawn(SpeechIndicator component)
    {
        // Disable this object, set its position, orientation, and velocity to whatever default we need.
        component.PrepareDespawn();

        // Parent the instance away so it doesn't clutter up the hierarchy during gameplay.
        component.transform.SetParent(transform);

        // Push the newly despawned item back onto the stack.
        pool.Push(component);
    }
}
