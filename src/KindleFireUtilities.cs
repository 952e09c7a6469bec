using UnityEngine;

public static class KindleFireUtilities
{
    /// <summary>
    /// Kindle Fire tablets (models "Amazon KF…") would auto-rotate the game into portrait; it is kept
    /// to the two landscape sides.
    /// </summary>
    public static void FixRotation()
    {
        if (!SystemInfo.deviceModel.StartsWith("Amazon KF"))
        {
            return;
        }
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
    }
}
