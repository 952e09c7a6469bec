/*
 * A serializable width and height pair, in whole numbers.
 */
using System;

namespace GarvaRio
{
    [Serializable]
    public struct SpriteSize
    {
        public int w, h;
    }
}
