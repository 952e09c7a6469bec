using System;

namespace GarvaRio
{
    /// <summary>
    /// Base of every game asset: games, levels, boards, animations, enemies and backgrounds.
    /// </summary>
    [Serializable]
    public abstract class Project
    {
        public enum Side { Light, Dark, Neutral }

        public static IProjectAccessor Accessor;
        public static ISaveDelete Manager;
        /// <summary>
        /// The persistent data root with a trailing slash; AssetManager sets it at start.
        /// </summary>
        public static string BaseStoragePath = "";

        static int _nextID;

        public ProjectType type;
        public int id;
        public int projectIdxID;
        public string title;
        public Side side;
        [NonSerialized]
        public string projectPath;

        /// <summary>
        /// Unique within a run; Game overrides it with a time-based id.
        /// </summary>
        public virtual int GenerateID()
        {
            return ++_nextID;
        }

        /// <summary>
        /// The 13 by 13 palette indices that stand for this project in a room.
        /// </summary>
        public virtual byte[] GetDeco()
        {
            return null;
        }

        public void SetTitle(string _title)
        {
            title = _title;
        }

        // Saved progress is keyed by game.GetHashCode() in some places and game.id in others, so
        // both must be the id.
        public override int GetHashCode()
        {
            return id;
        }

        /// <summary>
        /// "Games/myGames/{id}" for a game; the other types use their own root the same way.
        /// </summary>
        public static string GetRelativePathForType(ProjectType type, int id)
        {
            string root;
            switch (type)
            {
                case ProjectType.Board: root = "Boards"; break;
                case ProjectType.Animation: root = "Animations"; break;
                case ProjectType.Background: root = "MegaBoards"; break;
                case ProjectType.Level: root = "Levels"; break;
                case ProjectType.Character: root = "Characters"; break;
                case ProjectType.Game: root = "Games"; break;
                default: root = type.ToString(); break;
            }
            return root + "/my" + root + "/" + id;
        }

        public static string GetAbsolutePathForType(ProjectType type, int id)
        {
            return BaseStoragePath + GetRelativePathForType(type, id);
        }
    }
}
