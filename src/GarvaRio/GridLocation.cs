using System;

namespace GarvaRio
{
    /// <summary>
    /// A column and row: a cell in a room, a room in a game, or a pixel in an atlas. Row 0 is at
    /// the bottom.
    /// </summary>
    [Serializable]
    public struct GridLocation : IEquatable<GridLocation>
    {
        public static readonly GridLocation InvalidLocation = new GridLocation(-1, -1);

        public int c, r;

        public GridLocation(int c, int r)
        {
            this.c = c;
            this.r = r;
        }

        public bool Equals(GridLocation other)
        {
            return c == other.c && r == other.r;
        }

        public override bool Equals(object obj)
        {
            return obj is GridLocation other && Equals(other);
        }

        public override int GetHashCode()
        {
            return c * 397 ^ r;
        }

        public static bool operator ==(GridLocation a, GridLocation b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(GridLocation a, GridLocation b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return "(" + c + ", " + r + ")";
        }
    }
}
