/*
 * Maps each locale to a serialized array of enemy still sprites, and maps each enemy id to its
 * still. The first instance to wake becomes Instance, and Awake builds both dictionaries, filling
 * each still's enemy info from its option. TatooineA and TatooineB share the same array.
 */
using GarvaRio;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarvaRio
{
    [Serializable]
    public struct EnemyStill
    {
        public Sprite sprite;
        public EnemyOption enemyOption;
        public EnemyUtilities.EnemyInfo enemyInfo;

        public EnemyStill(Sprite sprite, EnemyOption option)
        {
            this.sprite = sprite;
            enemyOption = option;
            // The constructor fills enemyInfo by looking up the option in
            // EnemyUtilities.InfoLookup.
            enemyInfo = EnemyUtilities.InfoLookup[enemyOption];
        }
    }

    public class EnemyStills : MonoBehaviour
    {
        public static EnemyStills Instance;

        public EnemyStill[] tatooineStills;
        public EnemyStill[] hothStills;
        public EnemyStill[] endorStills;
        public EnemyStill[] deathstarStills;

        public Dictionary<Locale, EnemyStill[]> lookup;
        public Dictionary<int, EnemyStill> lookupByEnemyId = new Dictionary<int, EnemyStill>();

        void Awake()
        {
            // The first instance is kept; later instances do not replace it but still build their
            // own lookups.
            if(Instance == null)
            {
                Instance = this;
            }

            lookup = new Dictionary<Locale, EnemyStill[]>
            {
                { Locale.TatooineA, tatooineStills },
                { Locale.TatooineB, tatooineStills },
                { Locale.HothA, hothStills },
                { Locale.EndorA, endorStills },
                { Locale.DeathStarA, deathstarStills },
            };

            foreach(KeyValuePair<Locale, EnemyStill[]> pair in lookup)
            {
                foreach(EnemyStill es in pair.Value)
                {
                    // The struct is copied, so the info is set on the copy stored by id and the
                    // serialized arrays are left as they are.
                    EnemyStill still = es;
                    still.enemyInfo = EnemyUtilities.InfoLookup[still.enemyOption];
                    // Assignment rather than Add, so a repeated id overwrites the earlier entry;
                    // the shared Tatooine array is walked twice with the same results.
                    lookupByEnemyId[still.enemyInfo.id] = still;
                }
            }
        }
    }
}
