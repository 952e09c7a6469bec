/*
 * Holds static character tables and per-hero lookups. The static constructor fills VariantLookup,
 * then derives CharacterNames, NameToCharacterOption and NumCharacters from the CharacterOption
 * enum, so all are ready on first use of the class; AssetManager sizes its saved attribute arrays
 * by NumCharacters. GetHeroColor and GetHeroSide split the same eight options into the same two
 * groups. CharacterSpriteSet maps a Locale to one of five Inspector-assigned sprites, and
 * CharacterInfo bundles a name with JSON text and raw bytes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarvaRio
{
    public static class CharacterUtilities
    {
        /// <summary>
        /// Count of CharacterOption members, set once by the static constructor.
        /// </summary>
        public static int NumCharacters { get; private set; }
        
        static CharacterUtilities()
        {
            // One dictionary per character, in the order the inline labels mark, so callers must
            // index the array in that order; each covers the same five locales, so any other
            // locale has no entry in any of them.
            VariantLookup = new Dictionary<Locale, CharacterVariant>[]
            {
                new Dictionary<Locale,CharacterVariant>
                { //Luke
                    { Locale.TatooineA, CharacterVariant.JediLuke },
                    { Locale.TatooineB, CharacterVariant.TatooineLuke },
                    { Locale.HothA, CharacterVariant.PilotLuke },
                    { Locale.EndorA, CharacterVariant.JediLuke },
                    { Locale.DeathStarA, CharacterVariant.TatooineLuke },
                },
                new Dictionary<Locale, CharacterVariant>
                { //Leia
                    { Locale.TatooineA, CharacterVariant.BoushhLeia },
                    { Locale.TatooineB, CharacterVariant.BunsLeia },
                    { Locale.HothA, CharacterVariant.HothLeia },
                    { Locale.EndorA, CharacterVariant.EndorLeia },
                    { Locale.DeathStarA, CharacterVariant.BunsLeia },
                },
                new Dictionary<Locale, CharacterVariant>
                  {//Han
                    { Locale.TatooineA, CharacterVariant.VestHan },
                    { Locale.TatooineB, CharacterVariant.VestHan },
                    { Locale.HothA, CharacterVariant.HothHan },
                    { Locale.EndorA, CharacterVariant.VestHan },
                    { Locale.DeathStarA, CharacterVariant.StormtrooperHan },
                },
                new Dictionary<Locale, CharacterVariant>
                { //Chewie
                    { Locale.TatooineA, CharacterVariant.Chewie },
                    { Locale.TatooineB, CharacterVariant.Chewie },
                    { Locale.HothA, CharacterVariant.Chewie },
                    { Locale.EndorA, CharacterVariant.Chewie },
                    { Locale.DeathStarA, CharacterVariant.Chewie },
                },
                new Dictionary<Locale, CharacterVariant>
                { //Vader
                    { Locale.TatooineA, CharacterVariant.Vader },
                    { Locale.TatooineB, CharacterVariant.Vader },
                    { Locale.HothA, CharacterVariant.Vader },
                    { Locale.EndorA, CharacterVariant.Vader },
                    { Locale.DeathStarA, CharacterVariant.Vader },
                },
                new Dictionary<Locale, CharacterVariant>
                { //Boba
                    { Locale.TatooineA, CharacterVariant.Boba },
                    { Locale.TatooineB, CharacterVariant.Boba },
                    { Locale.HothA, CharacterVariant.Boba },
                    { Locale.EndorA, CharacterVariant.Boba },
                    { Locale.DeathStarA, CharacterVariant.Boba },
                },
                new Dictionary<Locale, CharacterVariant>
                { //Greedo
                    { Locale.TatooineA, CharacterVariant.Greedo },
                    { Locale.TatooineB, CharacterVariant.Greedo },
                    { Locale.HothA, CharacterVariant.Greedo },
                    { Locale.EndorA, CharacterVariant.Greedo },
                    { Locale.DeathStarA, CharacterVariant.Greedo },
                },
                new Dictionary<Locale, CharacterVariant>
                { //Palpatine
                    { Locale.TatooineA, CharacterVariant.Emperor },
                    { Locale.TatooineB, CharacterVariant.Emperor },
                    { Locale.HothA, CharacterVariant.Emperor },
                    { Locale.EndorA, CharacterVariant.Emperor },
                    { Locale.DeathStarA, CharacterVariant.Emperor },
                },
            };
            
            // Enum.GetNames and Enum.GetValues both list members in order of their underlying
            // values, so index i of each refers to the same member and the loop pairs each name
            // with its own value.
            CharacterNames = Enum.GetNames(typeof(CharacterOption));
            var characterOptions = Enum.GetValues(typeof(CharacterOption)) as CharacterOption[];
            NameToCharacterOption = new Dictionary<string, CharacterOption>();
            for(int i = 0; i < CharacterNames.Length; i++)
            {
                NameToCharacterOption[CharacterNames[i]] = characterOptions[i];
            }
            // Counts enum members, so adding a CharacterOption grows every array AssetManager
            // sizes with it.
            NumCharacters = characterOptions.Length;
        }
        
        public static string[] CharacterNames { get; private set; }
        
        public static Dictionary<string, CharacterOption> NameToCharacterOption { get; private set; }
        
        /// <summary>
        /// Indexed first by character position, then by Locale; variants may repeat, and in the
        /// last four entries all five locales map to one variant.
        /// </summary>
        public static Dictionary<Locale, CharacterVariant>[] VariantLookup;
        
        /// <summary>
        /// Light-side options share one colour and dark-side options another; any other value falls
        /// through the switch and returns white.
        /// </summary>
        public static Color GetHeroColor(CharacterOption option)
        {
            var hero = Color.white;
            switch(option)
            {
                case CharacterOption.Luke:
                case CharacterOption.Leia:
                case CharacterOption.Han:
                case CharacterOption.Chewie:
                    hero = new Color(0.21176471f, 0.7490196f, 0.8901961f, 1);
                    break;
                case CharacterOption.Vader:
                case CharacterOption.Boba:
                case CharacterOption.Greedo:
                case CharacterOption.Emperor:
                    hero = new Color(0.85882354f, 0.1764706f, 0.24313726f, 1);
                    break;
            }
            return hero;
        }

        /// <summary>
        /// Groups options exactly as GetHeroColor does, but throws for any other value instead of
        /// falling back to a default.
        /// </summary>
        public static Project.Side GetHeroSide(CharacterOption character)
        {
            switch (character)
            {
                case CharacterOption.Luke:
                case CharacterOption.Leia:
                case CharacterOption.Han:
                case CharacterOption.Chewie:
                    return Project.Side.Light;
                case CharacterOption.Vader:
                case CharacterOption.Boba:
                case CharacterOption.Greedo:
                case CharacterOption.Emperor:
                    return Project.Side.Dark;
                default:
                    throw new Exception("Unknown character does not have side.");
            }
        }
    }


    /// <summary>
    /// Serializable so Unity can show and store it in Inspector fields, as AssetManager's
    /// per-character sprite sets are.
    /// </summary>
    [Serializable]
    public struct CharacterSpriteSet
    {
        public Sprite jabbas;
        public Sprite mosEisley;
        public Sprite hoth;
        public Sprite deathStar;
        public Sprite endor;

        public CharacterSpriteSet(Sprite jabbas, Sprite mosEisley, Sprite hoth, Sprite deathStar, Sprite endor)
        {
            this.jabbas = jabbas;
            this.mosEisley = mosEisley;
            this.hoth = hoth;
            this.deathStar = deathStar;
            this.endor = endor;
        }

        /// <summary>
        /// A locale without a case returns null, as does a handled locale whose sprite was never
        /// assigned.
        /// </summary>
        public Sprite Lookup(Locale locale)
        {
            Sprite ret = null;
            switch(locale)
            {
                case Locale.TatooineA:
                    ret = jabbas;
                    break;
                case Locale.TatooineB:
                    ret = mosEisley;
                    break;
                case Locale.HothA:
                    ret = hoth;
                    break;
                case Locale.DeathStarA:
                    ret = deathStar;
                    break;
                case Locale.EndorA:
                    ret = endor;
                    break;
            }
            return ret;
        }
    }

    /// <summary>
    /// Only holds the three values passed in; nothing here reads or checks them.
    /// </summary>
    public struct CharacterInfo
    {
        public string name;
        public string jsonString;
        public byte[] bytes;

        public CharacterInfo(string characterName, string json, byte[] data)
        {
            name = characterName;
            jsonString = json;
            bytes = data;
        }
    }

}
