/*
 * Drives an on-screen key's visuals. Pointer down tints the outline and shadow, reveals an extra
 * character for alphanumeric keys, plays a press animation and schedules key repeat, and pointer
 * up restores them. Callers poll TryRepeatPress while the key is held. A locked state mutes
 * presses and recolors the face, and non-alphanumeric keys can toggle an active face color.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/*
 * ========================
 * UI BUTTON KEY [v3.0]
 * ========================
 * UI handling - Handles an icon that has an outline.
 */
public class UIButtonKey : UIButton
{
    [Header("Outline Properties")]
    // Reference to optional child (i.e. letter on the letter key)
    public Image uiImageExtension;
    public Color inactiveShadow;
    public Color inactiveOutline;
    public Color activeColor;
    public Color lockedColor;

    private Image       _uiImageFace;
    private Outline     _uiOutline;
    private Shadow      _uiShadow;
    private TextMeshProUGUI _uiText;
    private Color       _startColor;
    private bool        _lockedAndDisabled = false;
    [HideInInspector]
    public bool         isAlphaNumeric;
    [HideInInspector]
    public bool         isActive = false;
    
    /// <summary>
    /// Seconds a key must be held before its first repeat.
    /// </summary>
    private const float     _RepeatKeyDelay = 0.75f;
    /// <summary>
    /// Seconds between later repeats, also used as the press punch duration.
    /// </summary>
    private const float     _RepeatInterval = 0.1f;
    /// <summary>
    /// Absolute Time.time of the next allowed repeat, set on press and advanced by TryRepeatPress.
    /// </summary>
    private float   _nextKeyRepeatTime;


    public override void Awake()
    {
        _uiImageFace    = GetComponent<Image>();
        _uiOutline      = GetComponent<Outline>();
        _uiShadow       = GetComponent<Shadow>();
        _uiText         = GetComponentInChildren<TextMeshProUGUI>();

        _uiOutline.effectColor  = inactiveOutline;
        _uiShadow.effectColor   = inactiveShadow;
        _startColor             = _uiImageFace.color;

        _lockedAndDisabled = false;

        OnDown += handlePress;
        OnUp += handleRelease;
    }
    void OnDestroy()
    {
        OnDown -= handlePress;
        OnUp -= handleRelease;
    }

    /// <summary>
    /// Runs from OnDown, which the base raises for any interactable key, so this locked check is
    /// what keeps locked keys visually still.
    /// </summary>
    private void handlePress()
    {
        if (!_lockedAndDisabled)
        {
            _uiOutline.effectColor  = activeColor;
            _uiShadow.effectColor   = activeColor;

            // @Exception - These keys show an ALT character when being held
            // which displays above... 
            // 1) Scale up the 'alt' character 
            // 2) Change the position of the 'alt' character
            if (isAlphaNumeric)
            {
                uiImageExtension.rectTransform.localScale = Vector3.one;
                // Lifts the label by 100 units. handleRelease returns it to zero rather than to
                // its earlier position, so the label is expected to rest at the origin.
                _uiText.rectTransform.anchoredPosition = new Vector2(_uiText.rectTransform.anchoredPosition.x, _uiText.rectTransform.anchoredPosition.y + 100);
            }
            _nextKeyRepeatTime = Time.time + _RepeatKeyDelay;
            SimulatePress();
        }
    }
    private void handleRelease()
    {
        if (!_lockedAndDisabled)
        {
            _uiOutline.effectColor  = inactiveOutline;
            _uiShadow.effectColor   = inactiveShadow;

            // @Exception - These keys show an ALT character when being held
            // which displays above... 
            // 4) Scale BACK the alt character
            // 5) Change the position of the 'alt' character BACK 
            if (isAlphaNumeric)
            {
                uiImageExtension.rectTransform.localScale = Vector3.zero;
                _uiText.rectTransform.anchoredPosition = Vector2.zero;
            }
        }    
    }

    /// <summary>
    /// Only a change of state does anything. On unlock the face returns to activeColor or to the
    /// remembered start color, depending on isActive.
    /// </summary>
    public void LockAndDisable(bool lockAndDisable)
    {
        if (lockAndDisable && !_lockedAndDisabled)
        {
            _lockedAndDisabled = true;
            _uiImageFace.DOColor(lockedColor, 0.2f).Play();
    
        }
        else if (!lockAndDisable && _lockedAndDisabled)
        {
            _lockedAndDisabled = false;
            if (isActive)
                _uiImageFace.DOColor(activeColor, 0.2f).Play();
            else
                _uiImageFace.DOColor(_startColor, 0.2f).Play();

        }
    }

    public void ToggleState()
    {
        // Alphanumeric keys never take the toggled active state.
        if (isAlphaNumeric)
            return;

        if (isActive)
        {
            _uiImageFace.DOColor(_startColor, 0.2f).Play();
            isActive = false;
        }
        else
        {
            _uiImageFace.DOColor(activeColor, 0.2f).Play();
            isActive = true;
        }
    }

    public void SimulatePress()
    {
        if (!_lockedAndDisabled)
        {
            // Scale on Press
            transform.DOPunchScale(new Vector3(-0.1f, -0.1f, -0.1f), _RepeatInterval, 10, 1).Play();
            // Outline on Press
            _uiOutline.DOColor(activeColor, 0.2f).OnComplete(() =>
            {
                _uiOutline.DOColor(inactiveOutline, 0.2f).Play();
            }).Play();
        }
    }

    /// <summary>
    /// Example: a key pressed at t=2.0 may first repeat at 2.75, and a call at 2.80 returns true
    /// and moves the target to 2.85. Because the target advances by the interval rather than from
    /// the current time, slow polling returns true on consecutive calls until it catches up.
    /// </summary>
    public bool TryRepeatPress()
    {
        if (_lockedAndDisabled || !holdingDown)
            return false;

        if (Time.time < _nextKeyRepeatTime)
            return false;

        _nextKeyRepeatTime += _RepeatInterval;
        SimulatePress();
        return true;
    }

    /// <summary>
    /// Skips the base lock check, so the key fires OnClick whenever it is interactable, even while
    /// another button is held.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (!interactable)
            return;

        FireClickEvent();
    }
}
