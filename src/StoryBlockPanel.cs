/*
 * A panel that shows a story tile's decoration image and message. Awake creates a point-filtered,
 * single-channel texture one board wide and one board tall. Init loads the tile's pixel bytes into
 * it and picks the text to show. ToggleState animates the panel in or out and zooms the camera. A
 * cancel press goes through the dismiss button's click handler, which hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using GarvaRio;

[RequireComponent(typeof(UIMovable))]
public class StoryBlockPanel : MonoBehaviour
{
	// Internal Variables
	[HideInInspector]
	public RectTransform rect;
	[HideInInspector]
	public UIMovable uiMovable;

    private StoryTile _currentTile;
    private Texture2D _texture;
    
    [Header("Wire Deps")]
    public TextMeshProUGUI uiText;
    public RawImage uiRenderer;
    public UIButton uiButtonDismiss;
    public AudioClip openSound;

    private void Awake()
    {
        rect = this.transform as RectTransform;
        uiMovable = GetComponent<UIMovable>();
        // Alpha8 stores one byte per pixel. Any raw data loaded into it must match
        // PIXELS_WIDE_PER_BOARD squared in length.
        _texture = new Texture2D(Consts.PIXELS_WIDE_PER_BOARD, Consts.PIXELS_WIDE_PER_BOARD, TextureFormat.Alpha8, false);
        _texture.filterMode = FilterMode.Point;
        _texture.wrapMode = TextureWrapMode.Clamp;
    }

    private void Start()
    {
        uiRenderer.texture = _texture;
        uiButtonDismiss.OnClick += handleDismiss;
    }

    private void Update()
    {
        if (GameplayInput.Instance != null && GameplayInput.Instance.CancelPressedThisFrame)
        {
            // This sends a synthetic click to the dismiss button. Cancel then goes through the
            // same OnClick path as a real click.
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(uiButtonDismiss.gameObject, pointer, ExecuteEvents.pointerClickHandler);
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the button from calling handleDismiss on a destroyed panel.
        uiButtonDismiss.OnClick -= handleDismiss;
    }

    public void Reset()
    {
        // This clears the image and empties the text. Init uses it when it is given a null tile.
        var blank = ColorUtilities.GetBlankBytes();
        _texture.LoadRawTextureData(blank);
        _texture.Apply();
        uiText.SetText(string.Empty);
    }

    public void Init(StoryTile tile)
    {
        _currentTile = tile;

        if (tile == null)
        {
            Reset();
            return;
        }

        _texture.LoadRawTextureData(tile.data.project.GetDeco());
        // Apply uploads the new bytes. Without it the panel keeps showing the previous image.
        _texture.Apply();

        // Only WhiteData configs carry text. Any other config leaves the new image loaded but
        // keeps the previous text.
        var config = tile.data.config as WhiteData;

        if (config == null) return;

        string text = null;

        // Text is chosen in this order. Story games fall back to a default line when the text is
        // empty. Test mode shows the raw text. A published game that is not yet reviewed and
        // approved shows a moderation notice. Anything else shows the raw text.
        if (GameplayController.Instance.currentGame.isStoryGame)
        {
            text = string.IsNullOrEmpty(config.text) ? "May the Force Be With You!" : config.text;
        }
        else if (GameplayController.Instance.isTestMode)
        {
            text = string.IsNullOrEmpty(config.text) ? string.Empty : config.text;
        }
        else if (GameplayController.Instance.currentGame.published && !passedModeration(GameplayController.Instance.currentGame))
        {
            text = "Text awaiting moderation.";
        }
        else
        {
            text = string.IsNullOrEmpty(config.text) ? string.Empty : config.text;
        }

        uiText.SetText(text);
    }

    private bool passedModeration(GarvaRio.Game game)
    {
        // This passes only when the current game is both reviewed and approved.
        return GameplayController.Instance.currentGame.reviewed && GameplayController.Instance.currentGame.approved;
    }

    public void ToggleState(ActiveState state)
    {
        // Any state other than ON or OFF does nothing.
        if (state == ActiveState.ON)
        {
            SoundManager.Instance.PlayGameSoundEffect(openSound);
            uiMovable.Show_Animated();
            // The view narrows to a field of view of 40 while the panel is open. OFF restores the
            // default.
            GameplayController.Instance.cameraController.GoToFieldOfView(40f);
        }
        else if (state == ActiveState.OFF)
        {
            uiMovable.Hide_Animated();
            GameplayController.Instance.cameraController.ResetFieldOfView();
        }
    }

    private void handleDismiss()
    {
        ToggleState(ActiveState.OFF);
    }
}
