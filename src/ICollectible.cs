/*
 * Something that can be collected into an IInventory, returning a bool result.
 */
using UnityEngine;

public interface ICollectible {
	bool Collect(IInventory inventory);
}
