/*
 * Returns the Collider2D that belongs to a given integer frame ID.
 */
using UnityEngine;

public interface IProvideMeleeColliders {
	Collider2D GetColliderForFrameID(int frameID);
}
