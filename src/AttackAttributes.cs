/*
 * Serializable attack settings: attack kind and a Vector3 spawn offset.
 */
using UnityEngine;

[System.Serializable]
public class AttackAttributes
{
    public enum AttackType
    {
        None,
        Melee,
        Ranged
    };

    public AttackType type;

    public Vector3 blasterSpawnOffset;
}
