namespace GarvaRio
{
    /// <summary>
    /// Gives each coloured cell of a room the theme skin for its place among the touching cells
    /// of its colour (up, down, left, right; row 0 is the bottom, the room's edge counts as open).
    /// </summary>
    public static class AutoSkin
    {
        public static void ProcessLevel(Level level, Project[][] themeSkins)
        {
            Process(level, themeSkins, false);
        }

        /// <summary>
        /// Skins only the cells that have no decoration yet.
        /// </summary>
        public static void ProcessLevelAndKeepDeco(Level level, Project[][] themeSkins)
        {
            Process(level, themeSkins, true);
        }

        static void Process(Level level, Project[][] themeSkins, bool keepDeco)
        {
            byte[] wireframe = level.wireframe;
            for (int r = 0; r < 13; r++)
            {
                for (int c = 0; c < 13; c++)
                {
                    var loc = new GridLocation(c, r);
                    byte color = wireframe[Utils.GetFlatIndexFromGridLocation(loc)];
                    if (keepDeco && level.deco.ContainsKey(loc))
                    {
                        continue;
                    }
                    // A colour without a skin for this place takes its Island skin.
                    Project[] skins = color < themeSkins.Length ? themeSkins[color] : null;
                    Project skin = skins == null ? null : skins[(int)GetPosition(wireframe, c, r)] ?? skins[(int)DecoPosition.Island];
                    if (skin != null)
                    {
                        level.deco[loc] = skin;
                    }
                    else
                    {
                        level.deco.Remove(loc);
                    }
                }
            }
        }

        static DecoPosition GetPosition(byte[] wireframe, int c, int r)
        {
            byte color = wireframe[r * 13 + c];
            bool up = r < 12 && wireframe[(r + 1) * 13 + c] == color;
            bool down = r > 0 && wireframe[(r - 1) * 13 + c] == color;
            bool left = c > 0 && wireframe[r * 13 + c - 1] == color;
            bool right = c < 12 && wireframe[r * 13 + c + 1] == color;
            if (!left && !right)
            {
                return up && down ? DecoPosition.VMiddle : down ? DecoPosition.VTop : up ? DecoPosition.VBottom : DecoPosition.Island;
            }
            // 0 left end, 1 middle, 2 right end
            int column = !left ? 0 : right ? 1 : 2;
            if (!up && !down)
            {
                return DecoPosition.HLeft + column;
            }
            if (!up)
            {
                return DecoPosition.TopLeft + column;
            }
            if (!down)
            {
                return DecoPosition.BottomLeft - column;
            }
            return column == 0 ? DecoPosition.LeftMiddle : column == 1 ? DecoPosition.Middle : DecoPosition.RightMiddle;
        }
    }
}
