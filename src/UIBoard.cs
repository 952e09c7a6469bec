using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a board's colours (palette indices, bottom row first) as a texture on its RawImage, or an
/// animation's boards in a loop, or a sprite.
/// </summary>
[RequireComponent(typeof(RawImage))]
public class UIBoard : MonoBehaviour
{
    /// <summary>
    /// The server id of the board shown (avatars).
    /// </summary>
    public string boardID;
    private Texture2D _texture;
    private Texture2D[] _frames;
    private float _frameRate, _frameTime;

    public void Init(byte[] colors)
    {
        Reset();
        _texture = ToTexture(colors);
        GetComponent<RawImage>().texture = _texture;
    }

    /// <summary>
    /// Loops the frames at the animation's frame rate; at rate 0 the first frame stays.
    /// </summary>
    public void Init(GarvaRio.Animation animation)
    {
        Reset();
        _frames = animation.boards.Select(b => ToTexture(b.colors)).ToArray();
        _frameRate = animation.GetFrameRate();
        GetComponent<RawImage>().texture = _frames[0];
    }

    public void Init(Sprite sprite)
    {
        Reset();
        GetComponent<RawImage>().texture = sprite.texture;
    }

    /// <summary>
    /// Clears the image, destroying the textures made here (not a sprite's).
    /// </summary>
    public void Reset()
    {
        Destroy(_texture);
        if (_frames != null)
            foreach (Texture2D frame in _frames)
                Destroy(frame);
        _texture = null;
        _frames = null;
        _frameTime = 0f;
        GetComponent<RawImage>().texture = null;
    }

    void Update()
    {
        if (_frames == null || _frameRate <= 0f)
            return;
        _frameTime += Time.deltaTime;
        GetComponent<RawImage>().texture = _frames[(int)(_frameTime * _frameRate) % _frames.Length];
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
