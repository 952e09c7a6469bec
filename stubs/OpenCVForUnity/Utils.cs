// Stand-in for OpenCVForUnity's Utils: Unity textures (bottom row first) to and from Mats (top row first).
using System;
using UnityEngine;

namespace OpenCVForUnity
{
    public static class Utils
    {
        // The Mat gets the texture's RGBA at its own channel count: 1 grey, 3 RGB, 4 RGBA.
        public static void webCamTextureToMat(WebCamTexture webCamTexture, Mat mat, Color32[] bufferColors)
            => ToMat(webCamTexture.GetPixels32(bufferColors), webCamTexture.width, webCamTexture.height, mat);

        public static void fastTexture2DToMat(Texture2D texture2D, Mat mat) => ToMat(texture2D.GetPixels32(), texture2D.width, texture2D.height, mat);

        // Grey gives r = g = b, and RGB alpha 255.
        public static void matToTexture2D(Mat mat, Texture2D texture2D)
        {
            CheckSize(mat, texture2D.width, texture2D.height);
            var pixels = new Color32[texture2D.width * texture2D.height];
            Native.Check(Native.cv_to_pixels(mat.nativeObj, pixels));
            texture2D.SetPixels32(pixels);
            texture2D.Apply();
        }

        static void ToMat(Color32[] pixels, int width, int height, Mat mat)
        {
            CheckSize(mat, width, height);
            Native.Check(Native.cv_from_pixels(mat.nativeObj, pixels, width, height));
        }

        static void CheckSize(Mat mat, int width, int height)
        {
            if (mat.cols() != width || mat.rows() != height) throw new ArgumentException("The Mat and the texture must have the same size.");
        }
    }
}
