namespace GarvaRio
{
    public static class WireframeExtensions
    {
        /// <summary>
        /// The cells of a wireframe that hold a block (not Blank).
        /// </summary>
        public static int CountNonBlank(this byte[] wireframe)
        {
            int count = 0;
            foreach (byte cell in wireframe)
            {
                if (cell != (byte)BlockColor.Blank) count++;
            }
            return count;
        }
    }
}
