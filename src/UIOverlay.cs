using GarvaRio;
using UnityEngine;

/// <summary>
/// The overlay's dimmer behind popups, shown and hidden by OverlayController.ui.
/// </summary>
public class UIOverlay : MonoBehaviour
{
    public void SetState(ActiveState state)
    {
        gameObject.SetActive(state == ActiveState.ON);
    }
}
