using System;

namespace GarvaRio
{
    /// <summary>
    /// A rect in a TexturePacker sheet, y counted from the top.
    /// </summary>
    [Serializable]
    public struct SpriteInfo
    {
        public int x, y, w, h;
    }
}
