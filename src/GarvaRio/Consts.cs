namespace GarvaRio
{
    public static class Consts
    {
        public const int PIXELS_WIDE_PER_BOARD = 13;
        public const int PIXELS_PER_BOARD = PIXELS_WIDE_PER_BOARD * PIXELS_WIDE_PER_BOARD;
        /// <summary>
        /// A room is 13 boards of 13 pixels across.
        /// </summary>
        public const int PIXELS_WIDE_PER_LEVEL = PIXELS_WIDE_PER_BOARD * 13;
        public const int PIXELS_PER_LEVEL = PIXELS_WIDE_PER_LEVEL * PIXELS_WIDE_PER_LEVEL;
    }
}
