/*
 * Serializable character stats: health, with damage left at 0 by the one-argument constructor,
 * plus a shared HandleHitDelay constant of 0.3.
 */
using UnityEngine;
using GarvaRio;

[System.Serializable]
public class CharacterAttrubites
{
    public int health;
    public int damage;

    public const float HandleHitDelay = 0.3f;

    public CharacterAttrubites(int health)
    {
        this.health = health;
    }

    public CharacterAttrubites(int health, int damage)
    {
        this.health = health;
        this.damage = damage;
    }
}
