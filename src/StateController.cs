using UnityEngine;

/// <summary>
/// Runs a set of screens (modes) of which one is current: switching exits it and enters the next.
/// </summary>
public abstract class StateController : MonoBehaviour
{
    public Mode[] modes;
    [HideInInspector]
    public Mode currentMode;
    /// <summary>
    /// The mode left by the last switch, where Back returns.
    /// </summary>
    [HideInInspector]
    public Mode previousMode;
    /// <summary>
    /// Set while a new game steps through each screen in turn, instead of each going Back.
    /// </summary>
    [HideInInspector]
    public bool shouldForceFlow;

    public virtual void Start()
    {
    }

    public virtual void InteractionSetup()
    {
    }

    public virtual void Init()
    {
        foreach (Mode mode in modes)
        {
            mode.controller = this;
            mode.Init();
        }
    }

    public virtual void SwitchMode(Mode mode)
    {
        if (currentMode != null)
            currentMode.Exit();
        previousMode = currentMode;
        currentMode = mode;
        mode.Enter();
    }

    public virtual void Back()
    {
        if (previousMode != null)
            SwitchMode(previousMode);
    }

    public virtual void ForceFlowComplete()
    {
        shouldForceFlow = false;
    }
}
