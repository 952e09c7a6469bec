// The game-details menu's small map of a game's whole world (its rooms' wireframes, as the gameplay map draws them).
using GarvaRio;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class Minimap : MonoBehaviour
{
    private Texture2D _texture;

    public void SetupForGame(Game game)
    {
        if (_texture == null)
            _texture = new Texture2D(Consts.PIXELS_WIDE_PER_LEVEL, Consts.PIXELS_WIDE_PER_LEVEL, TextureFormat.Alpha8, false) { filterMode = FilterMode.Point };
        TextureUtils.SetWireframeForGameplayMap(game, _texture);
        GetComponent<RawImage>().texture = _texture;
    }

    void OnDestroy()
    {
        Destroy(_texture);
    }
}
