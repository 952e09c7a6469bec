using System;

namespace GarvaRio
{
    /// <summary>
    /// object holding each character's unique animation properties for all animation states
    /// </summary>
    [Serializable]
    public class CharacterAnimationProperties
    {
        public int[] idleFrameRates;
        public int[] walkFrameRates;
        public int[] jumpFrameRates;
        public int[] meleeFrameRates;
        public int[] shootFrameRates;

        public CharacterAnimationProperties()
        {
            // idle, walk and jump start as one-element arrays of 0; melee and shoot start null and
            // must be null-checked
            idleFrameRates = new int[1];
            walkFrameRates = new int[1];
            jumpFrameRates = new int[1];
            meleeFrameRates = null;
            shootFrameRates = null;
        }
    }
}
