// One block of JuiceDisplay's 13x13 board: its colour and the material that shows it.
using UnityEngine;

public class Block : MonoBehaviour
{
    public byte currentColor;
    Renderer _renderer;
    byte _blankColor;
    Material _blankMaterial;

    /// <summary>
    /// The block's first colour, the one SetBlankImmediate returns to.
    /// </summary>
    public void Initialize(byte color, Material material)
    {
        _renderer = GetComponent<Renderer>();
        _blankColor = color;
        _blankMaterial = material;
        ChangeColor(color, material);
    }

    public void ChangeColor(byte color, Material material)
    {
        currentColor = color;
        _renderer.sharedMaterial = material;
    }

    public void SetBlankImmediate()
    {
        ChangeColor(_blankColor, _blankMaterial);
    }
}
