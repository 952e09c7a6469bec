/*
 * Maps melee frame ids to the spear's colliders. Awake turns the serialized id-collider pairs into
 * a dictionary, and GetColliderForFrameID casts the integer id to the enum and looks it up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class BoushhSpearAttackCollision : MonoBehaviour, IProvideMeleeColliders
{
    private enum ColliderFrameID
    {
        None = 0,
        Stationary1 = 1,
        Stationary2 = 2,
        Stationary3 = 3,
        Moving1 = 4,
        Moving2 = 5,
        Moving3 = 6,
        DoubleJump1 = 7,
        DoubleJump2 = 8,
        DoubleJump3 = 9,
        AirPoke1 = 10,
        AirPoke2 = 11,
        AirPoke3 = 12,
    }

    [Serializable]
    private struct SpearColliderInfo
    {
        public ColliderFrameID id;
        public Collider2D collider;
    }

    [SerializeField]
    private SpearColliderInfo[] _colliderInfo;

    private Dictionary<ColliderFrameID, Collider2D> _colliderLookup;

    private void Awake()
    {
        _colliderLookup = new Dictionary<ColliderFrameID, Collider2D>(_colliderInfo.Length);
        foreach (var info in _colliderInfo)
        {
            // Add throws on a repeated id, so each id may appear only once in the array.
            _colliderLookup.Add(info.id, info.collider);
        }
    }

    public Collider2D GetColliderForFrameID(int frameID)
    {
        // An id with no entry throws KeyNotFoundException, for example 0 when None is not listed.
        return _colliderLookup[(ColliderFrameID)(frameID)];
    }
}
