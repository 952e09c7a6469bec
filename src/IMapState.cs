/*
 * Map state kept as an int-to-byte dictionary, saved to a string and loaded from JSON.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IMapState {
	Dictionary<int, byte> State {get;}
	void AddStateData(int key, byte state);
	byte GetStateData(int key);
	string Save();
	bool Load(string json);
	void Clear();
}
