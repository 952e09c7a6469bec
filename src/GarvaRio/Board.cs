using System;
using UnityEngine;

namespace GarvaRio
{
    /// <summary>
    /// One frame of palette indices, bottom row first; 13 by 13 for a block.
    /// </summary>
    [Serializable]
    public class Board : Project
    {
        public byte[] colors;
        public byte width, height;
        public SpritePivot pivot;
        /// <summary>
        /// Server id of a board fetched from the server (avatars).
        /// </summary>
        public string _id;

        public Board(byte[] px, byte w, byte h, float pivotX, float pivotY)
        {
            type = ProjectType.Board;
            id = GenerateID();
            colors = px;
            width = w;
            height = h;
            pivot = new SpritePivot(pivotX, pivotY);
        }

        public Board(byte[] px, byte w, byte h, float pivotX, float pivotY, int optionIndex) : this(px, w, h, pivotX, pivotY)
        {
            id = optionIndex;
        }

        /// <summary>
        /// Reads a PNG: each pixel becomes the palette index of its colour, transparent pixels
        /// become Blank.
        /// </summary>
        public Board(byte[] png)
        {
            var tex = new Texture2D(2, 2);
            tex.LoadImage(png);
            var px = tex.GetPixels32();
            type = ProjectType.Board;
            id = GenerateID();
            colors = new byte[px.Length];
            for (int i = 0; i < px.Length; i++)
            {
                colors[i] = px[i].a == 0 ? (byte)BlockColor.Blank : ColorUtilities.GetPaletteIndex(px[i]);
            }
            width = (byte)tex.width;
            height = (byte)tex.height;
            pivot = new SpritePivot(0.5f, 0.5f);
        }

        public override byte[] GetDeco()
        {
            return colors;
        }
    }
}
