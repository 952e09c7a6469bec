// Stand-in for UnityEngine.Texture2D (Unity engine): real pixels (bottom row first), PNG/JPEG via StbImageSharp and StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        Color32[] pixels;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            Reinitialize(width, height, textureFormat, mipChain);
        }

        public bool Reinitialize(int width, int height) => Reinitialize(width, height, format, false);
        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color32[width * height];
            return true;
        }
        public bool Resize(int width, int height) => Reinitialize(width, height);
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) => Reinitialize(width, height, format, hasMipMap);

        /// <summary>
        /// Does nothing: reads and writes use the pixel array directly, so pixels set without Apply
        /// are already seen, unlike Unity, where Apply uploads changes to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        /// <summary>
        /// Raw data of any format not named here, RGB565 and RGBAHalf among them, is read and
        /// written as four bytes per pixel in RGBA order, not in that format's own layout and size.
        /// </summary>
        string Layout => format switch
        {
            TextureFormat.Alpha8 => "a",
            TextureFormat.R8 => "r",
            TextureFormat.RGB24 => "rgb",
            TextureFormat.ARGB32 => "argb",
            TextureFormat.BGRA32 => "bgra",
            _ => "rgba"
        };

        /// <summary>
        /// Formats that fall to the last case keep all eight bits of each channel, so RGB565 and
        /// the 4444 formats hold exact colours here, where Unity would store fewer bits per
        /// channel.
        /// </summary>
        Color32 Fit(Color32 c) => format switch
        {
            TextureFormat.Alpha8 => new Color32(255, 255, 255, c.a),
            TextureFormat.R8 => new Color32(c.r, 0, 0, 255),
            TextureFormat.RGB24 or TextureFormat.RGB565 => new Color32(c.r, c.g, c.b, 255),
            _ => c
        };

        int Wrap(int v, int size) => wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(v, 0, size - 1) : ((v % size) + size) % size;

        public Color GetPixel(int x, int y) => pixels[Wrap(y, height) * width + Wrap(x, width)];
        /// <summary>
        /// Only one level is stored, whatever mipChain was given, so any mip level reads level 0.
        /// </summary>
        public Color GetPixel(int x, int y, int mipLevel) => GetPixel(x, y);
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = Fit(color);
        }
        public void SetPixel(int x, int y, Color color, int mipLevel) => SetPixel(x, y, color);

        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(fx), y0 = Mathf.FloorToInt(fy);
            float tx = fx - x0, ty = fy - y0;
            Color bottom = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color top = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.LerpUnclamped(bottom, top, ty);
        }

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public Color32[] GetPixels32(int miplevel) => GetPixels32();
        public Color[] GetPixels() => Array.ConvertAll(pixels, c => (Color)c);
        public Color[] GetPixels(int miplevel) => GetPixels();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel = 0)
        {
            var res = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) res[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return res;
        }

        public void SetPixels32(Color32[] colors, int miplevel = 0) => SetPixels32(0, 0, width, height, colors);
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors, int miplevel = 0)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height) throw new ArgumentException("Texture rectangle is out of bounds");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) pixels[(y + j) * width + x + i] = Fit(colors[j * blockWidth + i]);
        }

        public void SetPixels(Color[] colors, int miplevel = 0) => SetPixels(0, 0, width, height, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel = 0)
            => SetPixels32(x, y, blockWidth, blockHeight, colors == null ? null : Array.ConvertAll(colors, c => (Color32)c));

        public void LoadRawTextureData(byte[] data)
        {
            string layout = Layout;
            int n = layout.Length;
            if (data == null || data.Length < pixels.Length * n) throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int p = 0; p < pixels.Length; p++)
            {
                Color32 c = new Color32(0, 0, 0, 255);
                for (int k = 0; k < n; k++) c["rgba".IndexOf(layout[k])] = data[p * n + k];
                pixels[p] = Fit(c);
            }
        }

        public byte[] GetRawTextureData()
        {
            string layout = Layout;
            int n = layout.Length;
            var data = new byte[pixels.Length * n];
            for (int p = 0; p < pixels.Length; p++)
                for (int k = 0; k < n; k++) data[p * n + k] = pixels[p]["rgba".IndexOf(layout[k])];
            return data;
        }

        public bool LoadImage(byte[] data) => LoadImage(data, false);
        /// <summary>
        /// markNonReadable is ignored and isReadable stays true, unlike Unity, where true makes the
        /// texture unreadable.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Reinitialize(img.Width, img.Height, TextureFormat.RGBA32, false);
            for (int y = 0; y < height; y++)
            {
                int src = (height - 1 - y) * width * 4;
                for (int x = 0; x < width; x++, src += 4)
                    pixels[y * width + x] = new Color32(img.Data[src], img.Data[src + 1], img.Data[src + 2], img.Data[src + 3]);
            }
            return true;
        }

        byte[] TopDownRgba()
        {
            var data = new byte[pixels.Length * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[(height - 1 - y) * width + x];
                    int d = (y * width + x) * 4;
                    data[d] = c.r; data[d + 1] = c.g; data[d + 2] = c.b; data[d + 3] = c.a;
                }
            return data;
        }

        public byte[] EncodeToPNG()
        {
            using var ms = new MemoryStream();
            new ImageWriter().WritePng(TopDownRgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using var ms = new MemoryStream();
            new ImageWriter().WriteJpg(TopDownRgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
            return ms.ToArray();
        }

        internal Color32[] Pixels => pixels;
        internal void Put(int i, Color32 c) { pixels[i] = Fit(c); }
    }
}
