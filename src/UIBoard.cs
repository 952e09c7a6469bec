using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a board's colours (palette indices, bottom row first) as a texture on its RawImage.
/// </summary>
[RequireComponent(typeof(RawImage))]
public class UIBoard : MonoBehaviour
{
    public void Init(byte[] colors)
    {
        RawImage image = GetComponent<RawImage>();
        Destroy(image.texture);
        image.texture = ToTexture(colors);
    }

    /// <summary>
    /// A square texture of the colours; Blank is transparent.
    /// </summary>
    public static Texture2D ToTexture(byte[] colors)
    {
        int size = Mathf.RoundToInt(Mathf.Sqrt(colors.Length));
        var pixels = new Color[colors.Length];
        for (int i = 0; i < colors.Length; i++)
            pixels[i] = colors[i] == (byte)GarvaRio.BlockColor.Blank ? Color.clear : GarvaRio.ColorUtilities.PaletteColorToUnityColor((GarvaRio.PaletteColor)colors[i]);
        var texture = new Texture2D(size, size) { filterMode = FilterMode.Point };
        texture.SetPixels(pixels);
        texture.Apply();
        return texture;
    }
}
