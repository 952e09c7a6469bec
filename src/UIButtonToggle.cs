/*
 * Swaps the Image sprite between spriteOn and spriteOff and shifts optional child graphics by
 * positionOffset while on. Assigning isOn applies the visuals, and clicks flip it when
 * toggleOnClick is set at Start.
 */
using UnityEngine;
using UnityEngine.UI;


/*
 * ========================
 * UI BUTTON TOGGLE [v3.0]
 * ========================
 * UI handling - Toggles an icon between spriteOn -> spriteOff and spriteOff -> spriteOn.
 */
[RequireComponent(typeof(Image))]
public class UIButtonToggle : UIButton
{
    private Image _uiImage;

    [Header("Sprites")]
    public Sprite spriteOn;
    public Sprite spriteOff;

    [Header("Child Offset (optional)")]
    public Graphic[] children;
    public Vector2 positionOffset;
    private Vector2[] _positionsOn;
    private Vector2[] _positionsOff;

    [Header("State")]
    private bool _isOn = false;
    /// <summary>
    /// Until the first assignment the Image keeps its starting sprite, because the initial false
    /// value is never applied.
    /// </summary>
    public bool isOn 
    {
        get
        {
            return _isOn;
        }
        set
        {
            // The visuals are reapplied even when the value is unchanged, so assigning the same
            // value restores the sprite and child positions.
            _isOn = value;
            if(_isOn)
                Activate();

            else
                DeActivate();
        }
    }
    public bool toggleOnClick = true;



    public override void Awake()
    {
        base.Awake();
        _uiImage    = GetComponent<Image>();

        // Get children starting positions
        if (children.Length > 0)
        {
            // Positions are captured once here: the off position is the start position and the on
            // position adds the offset. For example, a child at (5, 20) with offset (0, -10) sits
            // at (5, 10) when on.
            _positionsOff = new Vector2[children.Length];
            _positionsOn = new Vector2[children.Length];
            for (int index = 0; index < children.Length; index++)
            {
                _positionsOff[index] = children[index].rectTransform.anchoredPosition;
                _positionsOn[index] = children[index].rectTransform.anchoredPosition + positionOffset;
            }
        }
    }
    /// <summary>
    /// Subscribes after Awake has captured positions, and OnDestroy checks the same flag to
    /// unsubscribe.
    /// </summary>
    private void Start()
    {
        if (toggleOnClick)
           OnClick += Toggle;
    }
    private void OnDestroy()
    {
        if (toggleOnClick)
            OnClick -= Toggle;
    }


    public void Toggle()
    {
        isOn = !isOn;
    }

    public void Activate()
    {
        _uiImage.sprite = spriteOn;

        for (int index = 0; index < children.Length; index++)
        {
            children[index].rectTransform.anchoredPosition = _positionsOn[index];
        }
    }
    public void DeActivate()
    {
        _uiImage.sprite = spriteOff;

        for (int index = 0; index < children.Length; index++)
        {
            children[index].rectTransform.anchoredPosition = _positionsOff[index];
        }
    }
}
