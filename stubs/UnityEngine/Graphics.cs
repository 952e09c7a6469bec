// Stand-in for UnityEngine.Graphics (Unity engine): texture copies on the CPU pixels.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst)
            => CopyTexture(src, 0, 0, 0, 0, src.width, src.height, dst, 0, 0, 0, 0);

        /// <summary>
        /// Ignores the element and mip arguments and casts both textures to Texture2D, unlike
        /// Unity, which also copies array slices and mip levels.
        /// </summary>
        public static void CopyTexture(Texture src, int srcElement, int srcMip, int srcX, int srcY, int srcWidth, int srcHeight, Texture dst, int dstElement, int dstMip, int dstX, int dstY)
        {
            var s = (Texture2D)src;
            var d = (Texture2D)dst;
            if (srcX < 0 || srcY < 0 || srcX + srcWidth > s.width || srcY + srcHeight > s.height || dstX < 0 || dstY < 0 || dstX + srcWidth > d.width || dstY + srcHeight > d.height)
            {
                Debug.LogError("Graphics.CopyTexture called with region out of bounds");
                return;
            }
            for (int j = 0; j < srcHeight; j++)
                for (int i = 0; i < srcWidth; i++) d.Put((dstY + j) * d.width + dstX + i, s.Pixels[(srcY + j) * s.width + srcX + i]);
        }
    }
}
