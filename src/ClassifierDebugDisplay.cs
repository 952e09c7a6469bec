/*
 * Shows classification results as a 13 by 13 point-filtered texture: after each classification
 * event it copies one byte per cell from the CaptureController and maps each byte to a fixed
 * palette color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClassifierDebugDisplay : MonoBehaviour
{
    [SerializeField]
    private CaptureController _captureController;
    [SerializeField]
    private RawImage          _dispay;

    private Texture2D   _displayTexture;

    /// <summary>
    /// Nine colors, and each classification byte is used directly as an index here, so it must be 0
    /// to 8.
    /// </summary>
    private Color32[] _colorLookup = new Color32[] { new Color32(248,79,94,255), new Color32(249,137,58,255), new Color32(252,236,39,255), new Color32(45,208,59,255), new Color32(98,177,231,255), 
                                                     new Color32(120,88,176,255), new Color32(237,57,189,255),new Color32(255,255,255,255), new Color32( 53,53,53,255)};
    private Color32[] _displayColors;
    private byte[]    _byteColors;

    private void Awake()
    {
        _displayTexture = new Texture2D(13, 13, TextureFormat.RGBA32, false);
        _displayTexture.filterMode = FilterMode.Point;
        _dispay.texture = _displayTexture;
        // 169 is 13 times 13, one entry per texel.
        _displayColors = new Color32[169];
        _byteColors = new byte[169];
    }

    private void OnEnable()
    {
        _captureController.OnClassificationComplete += HandleClassification;
    }

    private void OnDisable()
    {
        _captureController.OnClassificationComplete -= HandleClassification;
    }

    private void HandleClassification()
    {
        // Overwrites the byte buffer in place; each byte then picks a palette color, for example
        // byte 3 gives green (45,208,59).
        _captureController.CopyLatestColors(_byteColors);
        for (int i = 0; i < _byteColors.Length; i++)
        {
            _displayColors[i] = _colorLookup[_byteColors[i]];
        }
        _displayTexture.SetPixels32(_displayColors);
        _displayTexture.Apply();
    }
}
