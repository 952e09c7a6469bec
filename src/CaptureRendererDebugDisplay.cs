/*
 * Gives a RawImage to a CaptureRenderer once that renderer raises its init event, then re-applies
 * the image's texture every frame so pixel changes made on the CPU side appear.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaptureRendererDebugDisplay : MonoBehaviour
{
    [SerializeField]
    private CaptureRenderer _captureRenderer;
    private RawImage        _display;

    private void Awake()
    {
        _display = GetComponent<RawImage>();
    }

    private void Update()
    {
        // The cast throws if the texture is not a Texture2D.
        if (_display.texture != null) { ((Texture2D)_display.texture).Apply(); }
    }

    void OnEnable()
    {
        _captureRenderer.OnInit += HandleCaptureRendererInitiliazed;
    }

    void OnDisable()
    {
        _captureRenderer.OnInit -= HandleCaptureRendererInitiliazed;
    }

    private void HandleCaptureRendererInitiliazed()
    {
        _captureRenderer.SetDebugDisplay(_display);
    }
}
