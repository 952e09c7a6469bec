using UnityEngine;

/// <summary>
/// Runs a set of screens (modes) of which one is current: switching exits it and enters the next.
/// </summary>
public abstract class StateController : MonoBehaviour
{
    public Mode[] modes;
    [HideInInspector]
    public Mode currentMode;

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
        currentMode = mode;
        mode.Enter();
    }

    public virtual void ForceFlowComplete()
    {
    }
}
