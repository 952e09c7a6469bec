/*
 * Settings of an orange cell: which action block it makes and, for an air jet, the direction it
 * blows.
 */
using System;

namespace GarvaRio
{
    [Serializable]
    public class OrangeData : ConfigData
    {
        public ActionBlock actionBlock;
        public AirJet airJet;

        public OrangeData(GridLocation loc, ActionBlock block, AirJet jet)
        {
            location = loc;
            actionBlock = block;
            airJet = jet;
        }
    }
}
