using System;
using UnityEngine;

namespace GarvaRio
{
    /// <summary>
    /// A cell in the world: the room's location in the game and the cell's location in that room.
    /// </summary>
    [Serializable]
    public struct WorldLocation : IEquatable<WorldLocation>
    {
        public GridLocation levelLocationInWorld;
        public GridLocation locationInBoard;

        public WorldLocation(GridLocation level, GridLocation cell)
        {
            levelLocationInWorld = level;
            locationInBoard = cell;
        }

        /// <summary>
        /// The middle room of the world, one cell in from its lower left corner.
        /// </summary>
        public static WorldLocation HeroStartingLocation()
        {
            return new WorldLocation(Level.DefaultLocation, new GridLocation(1, 1));
        }

        public static WorldLocation InvalidLocation()
        {
            return new WorldLocation(GridLocation.InvalidLocation, GridLocation.InvalidLocation);
        }

        /// <summary>
        /// World tile coordinates: 13 tiles per room.
        /// </summary>
        public Vector2 ToPosition()
        {
            return new Vector2(levelLocationInWorld.c * 13 + locationInBoard.c, levelLocationInWorld.r * 13 + locationInBoard.r);
        }

        public bool Equals(WorldLocation other)
        {
            return levelLocationInWorld == other.levelLocationInWorld && locationInBoard == other.locationInBoard;
        }

        public override bool Equals(object obj)
        {
            return obj is WorldLocation other && Equals(other);
        }

        public override int GetHashCode()
        {
            return levelLocationInWorld.GetHashCode() * 397 ^ locationInBoard.GetHashCode();
        }

        public static bool operator ==(WorldLocation a, WorldLocation b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(WorldLocation a, WorldLocation b)
        {
            return !a.Equals(b);
        }
    }
}
