/*
 * Serializable swimming tuning values. Initialize derives two launch durations from gravity, and
 * Clone returns a memberwise copy.
 */
using UnityEngine;

[System.Serializable]
public class WaterMovementConfig : System.ICloneable
{
    public float gravity;
    public float speed;
    public float swimForceH;
    public float swimForceV;
    public float groundDamping;
    public float airDamping;
    public float entryDamping;
    public float terminalVelocity;
    public float sinkingVelocity;
    public float sinkDamping;
    public float terminalDampingFactor;
    public float airJetLaunchHeight;
    public float hazardLaunchDistance;
    public float damageInterval;

    public void Initialize()
    {
        if (gravity == 0)
        {
            Debug.LogWarning("Gravity for character set to zero. Can't calculate launch durations.");
            return;
        }

        // Same formula as MovementConfig: an airJetLaunchHeight of 2 with gravity -4 gives sqrt(2
        // / 8) = 0.5.
        launchDuration = Mathf.Sqrt(airJetLaunchHeight / (2f * -gravity));
        hazardLaunchDuration = Mathf.Sqrt(hazardLaunchDistance / (2f * -gravity));
    }

    public float launchDuration { get; private set; }
    public float hazardLaunchDuration { get; private set; }

    #region ICloneable implementation

    /// <summary>
    /// All fields are value types, so the copy shares nothing with the original and also carries
    /// the derived durations.
    /// </summary>
    public object Clone()
    {
        return MemberwiseClone();
    }

    #endregion
}
