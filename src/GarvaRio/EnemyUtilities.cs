/*
 * Builds two lookup tables once, in the static constructor: each listed enemy option mapped to its
 * id and slot, and each option's enum name mapped back to the option. The slot table is the single
 * source, so both dictionaries get exactly its keys.
 */
using System;
using System.Collections.Generic;

namespace GarvaRio
{
    public static class EnemyUtilities
    {
        [Serializable]
        public struct EnemyInfo
        {
            public int id;
            /// <summary>
            /// The enemy's slot (0 to 3) in a theme's enemy lists; the light and dark enemies in the
            /// same slot stand in for each other when a game changes side.
            /// </summary>
            public int optionIdx;

            public EnemyInfo(int id, int optionIdx)
            {
                this.id = id;
                this.optionIdx = optionIdx;
            }
        }

        public static readonly Dictionary<EnemyOption, EnemyInfo> InfoLookup = new Dictionary<EnemyOption, EnemyInfo>();
        public static readonly Dictionary<string, EnemyOption> NameToEnemyOption = new Dictionary<string, EnemyOption>();

        static EnemyUtilities()
        {
            // Slots repeat across themes and within one: WompRat and Wampa are both 0, and Jawa
            // and Sandtrooper are both 2.
            var slots = new Dictionary<EnemyOption, int>
            {
                { EnemyOption.WompRat, 0 }, { EnemyOption.Gamorrean, 1 }, { EnemyOption.TuskenRaiderMelee, 1 },
                { EnemyOption.Jawa, 2 }, { EnemyOption.Sandtrooper, 2 }, { EnemyOption.TuskenRaiderRanged, 3 },
                { EnemyOption.Wampa, 0 }, { EnemyOption.Tauntaun, 1 }, { EnemyOption.HothRebeltrooper, 2 },
                { EnemyOption.Snowtrooper, 2 }, { EnemyOption.ViperProbe, 3 },
                { EnemyOption.Ewok, 0 }, { EnemyOption.Scouttrooper, 0 }, { EnemyOption.EwokBow, 1 },
                { EnemyOption.Biketrooper, 1 }, { EnemyOption.EndorRebel, 2 }, { EnemyOption.ATSTDriver, 2 },
                { EnemyOption.EwokGlider, 3 },
                { EnemyOption.DeathstarRebelTrooper, 0 }, { EnemyOption.DeathstarTrooper, 0 },
                { EnemyOption.XWingPilot, 1 }, { EnemyOption.Stormtrooper, 1 }, { EnemyOption.AstromechDroid, 2 },
                { EnemyOption.MouseDroid, 2 }, { EnemyOption.TrainingDroid, 3 }, { EnemyOption.EmperorGuard, 3 },
            };
            foreach (var kvp in slots)
            {
                // The id is the option's integer value, so InfoLookup[x].id equals (int)x.
                InfoLookup[kvp.Key] = new EnemyInfo((int)kvp.Key, kvp.Value);
                // Keys are the enum names exactly as ToString gives them, so lookups are
                // case-sensitive.
                NameToEnemyOption[kvp.Key.ToString()] = kvp.Key;
            }
        }
    }
}
