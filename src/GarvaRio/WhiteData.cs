/*
 * A story block's config: its cell, its behaviour and its text, built when the on-screen
 * keyboard's Done key is pressed.
 */
using System;

namespace GarvaRio
{
    [Serializable]
    public class WhiteData : ConfigData
    {
        public StoryBehavior behavior;
        public string text;

        public WhiteData(GridLocation loc, StoryBehavior storyBehavior, string storyText)
        {
            location = loc;
            behavior = storyBehavior;
            text = storyText;
        }
    }
}
