using UnityEngine;

namespace GarvaRio
{
    /// <summary>
    /// Sits on the persistent prefab; its members are static block defaults.
    /// </summary>
    public class AssetUtilities : MonoBehaviour
    {
        /// <summary>
        /// A solid board of each wireframe value, Red to Blank, for cells with no decoration.
        /// </summary>
        public static readonly Project[] DefaultBoards = CreateDefaultBoards();

        /// <summary>
        /// The first room of a new game, indexed [column, row]: a floor along the bottom row.
        /// </summary>
        public static BlockColor[,] DefaultLayout
        {
            get
            {
                var layout = new BlockColor[13, 13];
                for (int c = 0; c < 13; c++)
                {
                    for (int r = 0; r < 13; r++)
                    {
                        layout[c, r] = r == 0 ? BlockColor.Green : BlockColor.Blank;
                    }
                }
                return layout;
            }
        }

        public static byte[] CreateEmptyWireframe()
        {
            return SolidBytes(BlockColor.Blank);
        }

        static byte[] SolidBytes(BlockColor color)
        {
            var bytes = new byte[Consts.PIXELS_PER_BOARD];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)color;
            }
            return bytes;
        }

        static Project[] CreateDefaultBoards()
        {
            var boards = new Project[(int)BlockColor.Blank + 1];
            for (int i = 0; i < boards.Length; i++)
            {
                boards[i] = new Board(SolidBytes((BlockColor)i), 13, 13, 0.5f, 0.5f);
            }
            return boards;
        }
    }
}
