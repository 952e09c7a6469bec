using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarvaRio
{
    public static class ColorUtilities
    {
        /// <summary>
        /// The colours of the palette, in PaletteColor order; each name spells its RGBA.
        /// </summary>
        static readonly Color32[] _palette = Array.ConvertAll((PaletteColor[])Enum.GetValues(typeof(PaletteColor)), ToColor32);

        /// <summary>
        /// The colour of each block, Red to White from the palette's first eight entries; Blank
        /// is the palette's ninth (black).
        /// </summary>
        public static readonly Dictionary<BlockColor, Color> blockRGB = CreateBlockRGB();

        public static Color PaletteColorToUnityColor(PaletteColor color)
        {
            return _palette[(int)color];
        }

        /// <summary>
        /// The palette index of the nearest colour.
        /// </summary>
        public static byte GetPaletteIndex(Color32 color)
        {
            int best = 0, bestDistance = int.MaxValue;
            for (int i = 0; i < _palette.Length; i++)
            {
                int dr = _palette[i].r - color.r, dg = _palette[i].g - color.g, db = _palette[i].b - color.b;
                int distance = dr * dr + dg * dg + db * db;
                if (distance < bestDistance)
                {
                    best = i;
                    bestDistance = distance;
                }
            }
            return (byte)best;
        }

        /// <summary>
        /// A 13 by 13 block of Blank.
        /// </summary>
        public static byte[] GetBlankBytes()
        {
            return AssetUtilities.CreateEmptyWireframe();
        }

        static Color32 ToColor32(PaletteColor color)
        {
            var parts = color.ToString().Split('_');
            return new Color32(byte.Parse(parts[1]), byte.Parse(parts[2]), byte.Parse(parts[3]), byte.Parse(parts[4]));
        }

        static Dictionary<BlockColor, Color> CreateBlockRGB()
        {
            var colors = new Dictionary<BlockColor, Color>();
            for (int i = 0; i <= (int)BlockColor.Blank; i++)
            {
                colors[(BlockColor)i] = _palette[i];
            }
            return colors;
        }
    }
}
