using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a room background (169 by 169 palette indices) on the RawImage of rendererRect.
/// </summary>
public class UIBackground : MonoBehaviour
{
    public RectTransform rendererRect;

    public void Init(byte[] colors, Material material = null)
    {
        RawImage image = rendererRect.GetComponent<RawImage>();
        Destroy(image.texture);
        image.texture = UIBoard.ToTexture(colors);
        if (material != null)
            image.material = material;
    }
}
