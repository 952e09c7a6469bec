/*
 * Maps animation-frame ids to the lightsaber hit colliders set in the inspector, so the melee
 * controller can fetch the collider for the current attack frame.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class LightsaberAttackCollision : MonoBehaviour, IProvideMeleeColliders
{
    [SerializeField]
    private LightsaberColliderInfo[] _colliderInfo;

    private Dictionary<ColliderFrameID, Collider2D> _colliderLookup;

    private void Awake()
    {
        // Add throws if two entries share an id.
        _colliderLookup = new Dictionary<ColliderFrameID, Collider2D>(_colliderInfo.Length);
        foreach (LightsaberColliderInfo info in _colliderInfo)
        {
            _colliderLookup.Add(info.id, info.collider);
        }
    }

    public Collider2D GetColliderForFrameID(int frameID)
    {
        // The int is cast to the enum, and the dictionary indexer throws for any id with no entry,
        // such as 8.
        return _colliderLookup[(ColliderFrameID)frameID];
    }

    /// <summary>
    /// The values skip 8 and 9 between the two groups.
    /// </summary>
    private enum ColliderFrameID
    {
        None = 0,
        LukeStationary = 1,
        LukeMoving = 2,
        LukeSpin1 = 3,
        LukeSpin2 = 4,
        LukeSpin3 = 5,
        LukeSpin4 = 6,
        LukeSpin5 = 7,

        VaderStationary = 10,
        VaderMoving1 = 11,
        VaderMoving2 = 12,
        VaderAerial = 13
    }

    [System.Serializable]
    private struct LightsaberColliderInfo
    {
        public ColliderFrameID id;
        public Collider2D collider;
    }
}
