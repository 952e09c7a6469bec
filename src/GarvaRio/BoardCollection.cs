using System;
using UnityEngine;

namespace GarvaRio
{
    /// <summary>
    /// A list of boards from the server, read from {"boards": [...]}.
    /// </summary>
    [Serializable]
    public class BoardCollection
    {
        public Board[] boards;

        public void FromJson(string json)
        {
            JsonUtility.FromJsonOverwrite(json, this);
        }
    }
}
