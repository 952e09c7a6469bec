/*
 * Holds a serializable pair of float coordinates, set together by its constructor.
 */
using System;

namespace GarvaRio
{
    [Serializable]
    public struct SpritePivot
    {
        public float x, y;
        
        public SpritePivot(float _x, float _y)
        {
            x = _x;
            y = _y;
        }
    }
}
