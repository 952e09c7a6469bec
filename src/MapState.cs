/*
 * Stores one byte of state per integer key and converts it to and from JSON through MapStateModel
 * and TileStateModel, which flatten the dictionary into an array of key/state pairs.
 */
using System.Collections.Generic;
using UnityEngine;
using GarvaRio;

public class MapState : IMapState
{
    public Dictionary<int, byte> State { get; private set; }

    public MapState()
    {
        State = new Dictionary<int, byte>();
    }

    public void AddStateData(int key, byte state)
    {
        State[key] = state;
    }

    /// <summary>
    /// A key that was never stored reads as 0, the default that TryGetValue leaves in its out
    /// value.
    /// </summary>
    public byte GetStateData(int key)
    {
        byte state = 0;
        State.TryGetValue(key, out state);
        return state;
    }

    public void Clear()
    {
        State.Clear();
    }

    /// <summary>
    /// Example: {5: 2, 9: 1} becomes tiles [{key 5, state 2}, {key 9, state 1}], in dictionary
    /// enumeration order.
    /// </summary>
    public string Save()
    {
        MapStateModel model = new MapStateModel();
        model.tiles = new TileStateModel[State.Count];

        int tileIndex = 0;
        foreach (var pair in State)
        {
            model.tiles[tileIndex++] = new TileStateModel()
            {
                key = pair.Key,
                state = pair.Value
            };
        }

        return JsonUtility.ToJson(model);
    }

    /// <summary>
    /// Clearing happens before parsing, so a failed load leaves only the tiles read so far. A
    /// repeated key makes Add throw and the method return false. Null or empty JSON gives an empty
    /// state and returns true.
    /// </summary>
    public bool Load(string json)
    {
        try
        {
            State.Clear();

            if (!string.IsNullOrEmpty(json))
            {
                MapStateModel model = JsonUtility.FromJson<MapStateModel>(json);
                foreach (TileStateModel tile in model.tiles)
                {
                    State.Add(tile.key, tile.state);
                }
            }
            return true;
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError("Could not load map state with message: " + e.Message);
            return false;
        }       
    }
}

[System.Serializable]
public class MapStateModel
{
    public TileStateModel[] tiles;
}

[System.Serializable]
public class TileStateModel
{
    public int key;
    public byte state;
}
