/*
 * Serializable movement tuning values. Initialize derives two launch durations from gravity, and
 * Clone returns a memberwise copy.
 */
using UnityEngine;

[System.Serializable]
public class MovementConfig : System.ICloneable
{
    public float gravity;
    public float runSpeed;
    public float groundDamping;
    public float inAirDamping;
    public float jumpHeight;
    public float doubleJumpHeight;
    public bool doubleJump;
    public float terminalVelocity;
    public float shortJumpGravityFactor;
    public bool dynamicShortJumpGravity;
    public float airJetLaunchHeight;
    public float hazardLaunchDistance;

    public void Initialize()
    {
        // With zero gravity the durations keep their previous values, which are zero on a new
        // instance.
        if (gravity == 0)
        {
            Debug.LogWarning("Gravity for character set to zero. Can't calculate launch durations.");
            return;
        }

        // Each duration is sqrt(distance / (2 * -gravity)): a height of 8 with gravity -1 gives 2.
        // With positive gravity the root argument is negative and Sqrt returns NaN.
        launchDuration = Mathf.Sqrt(airJetLaunchHeight / (2f * -gravity));
        hazardLaunchDuration = Mathf.Sqrt(hazardLaunchDistance / (2f * -gravity));
    }

    public float launchDuration { get; private set; }
    public float hazardLaunchDuration { get; private set; }

    #region ICloneable implementation

    public object Clone()
    {
        return MemberwiseClone();
    }

    #endregion
}
