using System;
using UnityEngine;

namespace GarvaRio
{
    /// <summary>
    /// A TexturePacker sheet (JSON array format); subclasses add the "meta" block.
    /// </summary>
    [Serializable]
    public class TPSheet
    {
        public Frame[] frames;

        public TPSheet(string json)
        {
            JsonUtility.FromJsonOverwrite(json, this);
        }
    }
}
