using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Singleton pool of inactive speech bubbles, filled in Awake and grown by poolExpansionSize
/// whenever it runs dry.
/// </summary>
public class SpeechBubblePool : MonoBehaviour
{
    public static SpeechBubblePool Instance;
    // Speech bubble pool
    public static Stack<SpeechBubble> pool { get; private set; }
    // Hierarchy transform
    private Transform transform;

    #region Initialization

    private void Awake()
    {
        // A second pool component removes only itself, not its GameObject, so the first instance
        // keeps the static stack.
        if (Instance != null && Instance != this)
        {
            Debug.Log("Instance of SpeakBubblePool already exists. Destroying the duplicate.");
            Destroy(this);
            return;
        }
        // InitComplete is static, so the pool is built once per run even if Awake runs again.
        if (InitComplete) return;

        Instance = this;
        transform = gameObject.transform;

        Initialize();
        InitComplete = true;
    }

    public int poolExpansionSize;
    public GameObject prefab;
    public int poolSize;
    public static bool InitComplete;

    private void Initialize()
    {
        // The stack and its initial objects come from the inspector's poolSize; zero leaves it
        // empty until the first Spawn grows it.
        pool = new Stack<SpeechBubble>(poolSize);

        AllocateObjectsForPool(pool, prefab, poolSize);
    }
 
    // Helper method to allocate new pool objects
    private void AllocateObjectsForPool<T>(Stack<T> pool, GameObject prefab, int capacity)
    {
        for (int i = 0; i < capacity; i++)
        {
            // The pool, prefab and capacity arguments are not used for the objects themselves;
            // every object comes from the prefab field and goes onto the static pool.
            AddSpeakBubbleToPool();
        }
    }

    #endregion
    public SpeechBubble Spawn()
    {
        // If poolExpansionSize is zero or less, nothing is added and the Pop below throws on the
        // empty stack.
        if (pool.Count == 0)
        {
            Debug.Log("Pool is empty. Instantiating new pool objects.");
            for (int i = 0; i < poolExpansionSize; i++)
            {
                AddSpeakBubbleToPool();
            }
        }

        SpeechBubble bubble = pool.Pop();
        bubble.PrepareSpawn();
        return bubble;
    }

    private void AddSpeakBubbleToPool()
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        go.name = prefab.name;
        SpeechBubble instancedComponent = go.GetComponent<SpeechBubble>();
        // EarlyAwake runs before SetActive(false) so the cached transform and child references
        // exist before the object is first spawned.
        instancedComponent.EarlyAwake();
        instancedComponent.transform.SetParent(transform);
        // Reassigned from the instance, so the bubble always points at its own text rather than
        // the prefab's reference.
        instancedComponent.textComponent = go.GetComponentInChildren<TextMeshProUGUI>();
        go.SetActive(false);

        pool.Push(instancedComponent);
    }

    public void Despawn(SpeechBubble component)
    {
        // Disable this object, set its position, orientation, and velocity to whatever default we need.
        component.PrepareDespawn();

        // Parent the instance away so it doesn't clutter up the hierarchy during gameplay.
        component.transform.SetParent(transform);

        // Push the newly despawned item back onto the stack.
        pool.Push(component);
    }
}
