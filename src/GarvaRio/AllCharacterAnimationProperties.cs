using System;

namespace GarvaRio
{
    /// <summary>
    /// object containing the animation properties for an animation state as specific to each character
    /// </summary>
    [Serializable]
    public class AllCharacterAnimationProperties
    {
        public CharacterAnimationProperties[] characters;

        public AllCharacterAnimationProperties()
        {
            // one slot per character, each null until assigned
            characters = new CharacterAnimationProperties[CharacterUtilities.NumCharacters];
        }

        public CharacterAnimationProperties GetPropertiesForCharacter(string name)
        {
            // throws KeyNotFoundException for an unknown name; the enum's byte value is the index,
            // so enum order must match array order
            return characters[(byte)CharacterUtilities.NameToCharacterOption[name]];
        }

        public CharacterAnimationProperties GetPropertiesForCharacter(CharacterOption character)
        {
            return characters[(byte)character];
        }
    }
}
