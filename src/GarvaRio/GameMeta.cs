/*
 * Summarises one saved game and converts it to and from JSON with JsonUtility. The JSON
 * constructor fills fields from the text and leaves any missing ones at their defaults.
 */
using System;
using UnityEngine;

namespace GarvaRio
{
    /// <summary>
    /// The small file beside each saved game that the games library lists without parsing the
    /// whole game.
    /// </summary>
    [Serializable]
    public class GameMeta
    {
        /// <summary>
        /// Static, so JsonUtility does not write it into the JSON.
        /// </summary>
        public static string Filename = "meta.json";

        public int id;
        public string _id;
        public string title;
        public Locale locale;
        public CharacterOption heroChoice;
        public WorldLocation heroStartPosition;
        public WorldLocation gameEndFlag;
        public int levelCount;
        public string lastModifiedDate;

        /// <summary>
        /// Leaves _id, levelCount and lastModifiedDate null or zero.
        /// </summary>
        public GameMeta(int id, string title, Locale locale, CharacterOption heroChoice, WorldLocation heroStartPosition, WorldLocation gameEndFlag)
        {
            this.id = id;
            this.title = title;
            this.locale = locale;
            this.heroChoice = heroChoice;
            this.heroStartPosition = heroStartPosition;
            this.gameEndFlag = gameEndFlag;
        }

        public GameMeta(string json)
        {
            JsonUtility.FromJsonOverwrite(json, this);
        }

        public string ToJSON()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
