using UnityEngine;

/// <summary>
/// The persistent overlay canvas: scenes hand it their UI camera and spawn overlay prefabs under it.
/// </summary>
public class OverlayController : MonoBehaviour
{
    public static OverlayController Instance;

    public Canvas canvas;
    /// <summary>
    /// The dimmer that is on while a popup is up.
    /// </summary>
    public UIOverlay ui;

    void Awake()
    {
        // On the persistent prefab, which keeps itself across scenes and destroys a duplicate.
        if (Instance != null)
            return;
        Instance = this;
    }

    public void SetUICamera(Camera uiCamera)
    {
        canvas.worldCamera = uiCamera;
    }

    public GameObject InstantiatePrefab(GameObject prefab)
    {
        return Instantiate(prefab, transform);
    }
}
