/*
 * Byte-sized state holder with an int identifier and a change event that passes itself.
 */
using UnityEngine;

public delegate void NotifyStateChange(IHaveState hasState);

public interface IHaveState {
	event NotifyStateChange onStateChanged; 
	int stateIdentifier {get;set;}
	void SetState(byte state);
	byte GetState();
}
