/*
 * Contract for anything that reacts to a hit of a given damage amount.
 */
using UnityEngine;

public interface ITakeDamage {
	void HandleHit(int damageAmount);
}
