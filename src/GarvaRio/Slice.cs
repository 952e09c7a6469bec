using System;

namespace GarvaRio
{
    /// <summary>
    /// One atlas frame and what its filename says it is. Names are '_'-separated, with a ".png"
    /// ending, enum members by name:
    ///   GameBackground_{option}   RoomBackground_{option}
    ///   {AutoSkin|Decal}_Board_{Side}_{BlockColor}_{DecoPosition}_{option}
    ///   {AutoSkin|Decal}_Animation_{Side}_{BlockColor}_{DecoPosition}_{option}_{group}_{index}_{rate}
    ///   {AutoSkin|Decal}_Enemy_{Side}_{EnemyOption}_{AnimationOption}_{index}_{rate}
    /// An enemy frame is Purple, its option and enemyID are the enemy's id, and its group is its
    /// state. A name that does not parse gives a slice of no type with option -1.
    /// </summary>
    public class Slice
    {
        public SliceType type;
        public ProjectType projectType;
        public Frame frame;
        public GridLocation locationInAtlas;
        public int optionIndex = -1;
        public Project.Side side;
        public int enemyID = -1;
        public AnimationOption animationState;
        public int animRate;
        public int animGroup = -1;
        public int animIndex;
        public BlockColor color;
        public DecoPosition position;

        public Slice(Frame frame)
        {
            this.frame = frame;
            locationInAtlas = new GridLocation(frame.frame.x, frame.frame.y);
            string name = frame.filename;
            string[] t = (name.EndsWith(".png") ? name.Substring(0, name.Length - 4) : name).Split('_');
            try
            {
                type = Parse<SliceType>(t[0]);
                if (type == SliceType.GameBackground || type == SliceType.RoomBackground)
                {
                    optionIndex = Number(t, 1, 2);
                    return;
                }
                projectType = Parse<ProjectType>(t[1]);
                side = Parse<Project.Side>(t[2]);
                if (projectType == ProjectType.Enemy)
                {
                    enemyID = (int)Parse<EnemyOption>(t[3]);
                    animationState = Parse<AnimationOption>(t[4]);
                    animGroup = (int)animationState;
                    animIndex = Number(t, 5, 7);
                    animRate = Number(t, 6, 7);
                    color = BlockColor.Purple;
                    position = DecoPosition.Island;
                    optionIndex = enemyID;
                    return;
                }
                color = Parse<BlockColor>(t[3]);
                position = Parse<DecoPosition>(t[4]);
                if (projectType == ProjectType.Animation)
                {
                    animGroup = Number(t, 6, 9);
                    animIndex = Number(t, 7, 9);
                    animRate = Number(t, 8, 9);
                    optionIndex = Number(t, 5, 9);
                }
                else if (projectType == ProjectType.Board)
                {
                    optionIndex = Number(t, 5, 6);
                }
                else
                {
                    throw new FormatException();
                }
            }
            catch (Exception)
            {
                UnityEngine.Debug.LogError("Atlas frame name does not parse: " + name);
                type = (SliceType)(-1);
                optionIndex = -1;
            }
        }

        static T Parse<T>(string s) where T : struct, Enum
        {
            T value;
            if (!char.IsLetter(s[0]) || !Enum.TryParse(s, out value) || !Enum.IsDefined(typeof(T), value))
            {
                throw new FormatException(s);
            }
            return value;
        }

        /// <summary>
        /// The number at index i of a name that must have exactly count parts.
        /// </summary>
        static int Number(string[] t, int i, int count)
        {
            if (t.Length != count)
            {
                throw new FormatException();
            }
            return int.Parse(t[i]);
        }
    }
}
