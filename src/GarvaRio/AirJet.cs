using System;

namespace GarvaRio
{
    /// <summary>
    /// The way an air jet block blows.
    /// </summary>
    [Serializable]
    public struct AirJet
    {
        public static readonly AirJet NonAirJet = new AirJet(Direction.None);

        public Direction direction;

        public AirJet(Direction dir)
        {
            direction = dir;
        }
    }
}
