/*
 * Keeps a stack of inactive LevelBackground objects parented under this component. Spawn pops one
 * and activates it, first filling an empty stack with poolExpansionSize fresh copies of the
 * prefab. Despawn deactivates a background, moves it back under the pool and pushes it for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton stock of level backgrounds on the Gameplay object, grown by poolExpansionSize when empty.
/// </summary>
public class LevelBackgroundPool : MonoBehaviour
{
    public static LevelBackgroundPool Instance;

    public GameObject levelBackgroundPrefab;
    public int poolExpansionSize = 4;

    private readonly Stack<LevelBackground> _pool = new Stack<LevelBackground>();

    void Awake()
    {
        // Only the first pool to wake becomes Instance, and a later one does not replace it.
        if (Instance == null)
            Instance = this;
    }

    public LevelBackground Spawn()
    {
        // The loop runs poolExpansionSize times only when the stack is empty: with 4 and an empty
        // stack, four are made, one is popped and three stay; with zero or less, nothing is made
        // and Stack.Pop throws.
        for (int i = _pool.Count == 0 ? poolExpansionSize : 0; i > 0; i--)
        {
            GameObject go = Instantiate(levelBackgroundPrefab);
            go.name = levelBackgroundPrefab.name;
            LevelBackground background = go.GetComponent<LevelBackground>();
            background.EarlyAwake();
            background.transform.SetParent(transform);
            go.SetActive(false);
            _pool.Push(background);
        }
        LevelBackground spawned = _pool.Pop();
        spawned.PrepareSpawn();
        return spawned;
    }

    public void Despawn(LevelBackground background)
    {
        background.PrepareDespawn();
        // Reparenting brings a background that was moved elsewhere while in use back under the
        // pool.
        background.transform.SetParent(transform);
        _pool.Push(background);
    }
}
