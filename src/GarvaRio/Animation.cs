/*
 * Stores an animation as a list of boards plus a frame rate that is set and read back unchanged,
 * and offers its first board's colours as its decoration.
 */
using System.Collections.Generic;

namespace GarvaRio
{
    /// <summary>
    /// Frames played in order at a frame rate.
    /// </summary>
    public class Animation : Project
    {
        public List<Board> boards = new List<Board>();
        int _frameRate;

        public Animation(int optionIndex)
        {
            type = ProjectType.Animation;
            id = optionIndex;
        }

        public Animation(List<Board> frames, int optionIndex) : this(optionIndex)
        {
            boards = frames;
        }

        public Animation(List<Board> frames) : this(frames, 0)
        {
            // Replaces the option index set by the chained constructors with a generated id.
            id = GenerateID();
        }

        public void SetFrameRate(int rate)
        {
            _frameRate = rate;
        }

        public float GetFrameRate()
        {
            return _frameRate;
        }

        public override byte[] GetDeco()
        {
            return boards[0].colors;
        }
    }
}
