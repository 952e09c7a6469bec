/*
 * Forwards any hit delivered through ITakeDamage to the bolt, deflecting it whatever the damage
 * amount.
 */
using UnityEngine;

public class BlasterBoltDeflection : MonoBehaviour, ITakeDamage {
    [SerializeField]
    private BlasterBolt _bolt;
    
    void ITakeDamage.HandleHit(int damageAmount) {
        _bolt.HandleDeflection();
    }
}
