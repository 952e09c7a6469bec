/*
 * Settings of a pink cell: the power-up it gives.
 */
using System;

namespace GarvaRio
{
    [Serializable]
    public class PinkData : ConfigData
    {
        public PowerUp powerUp;

        public PinkData(GridLocation loc, PowerUp power)
        {
            location = loc;
            powerUp = power;
        }
    }
}
