using System;

namespace GarvaRio
{
    /// <summary>
    /// A tile's cell in the 169 by 169 world (13 rooms of 13 cells each way).
    /// </summary>
    [Serializable]
    public struct WorldPos2D : IEquatable<WorldPos2D>
    {
        public int x, y;

        public WorldPos2D(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public int CompareDistanceToOrigin(WorldPos2D other)
        {
            return (x * x + y * y).CompareTo(other.x * other.x + other.y * other.y);
        }

        /// <summary>
        /// The cell's key in the map state: row by row across the world.
        /// </summary>
        public int GetPosition()
        {
            return y * 169 + x;
        }

        public bool Equals(WorldPos2D other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object obj)
        {
            return obj is WorldPos2D other && Equals(other);
        }

        public override int GetHashCode()
        {
            return GetPosition();
        }
    }
}
