/*
 * Highlights an inspector-assigned Outline effect while the pointer is down or hovering, and
 * resets it on up or exit.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/*
 * ========================
 * UI BUTTON OUTLINE [v2.1]
 * ========================
 * UI handling - Sets the color of the outline effect if pressed or hovered.
 */
public class UIButtonOutlineShape : UIButton
{
    [Header("Outline Properties")]
    public Outline uiOutline;     
    public Color inactiveColor;
    public Color activeColor;

    /// <summary>
    /// Press and hover share handlers, so leaving while pressed, or releasing while still hovering,
    /// clears the highlight.
    /// </summary>
    public override void Awake()
    {
        uiOutline.effectColor = inactiveColor;
    
        OnDown += handlePress;
        OnUp += handleRelease;
        OnEnter += handlePress;
        OnExit += handleRelease;
    }
    void OnDestroy()
    {
        OnDown -= handlePress;
        OnUp -= handleRelease;
        OnEnter -= handlePress;
        OnExit -= handleRelease;
    }

    private void handlePress()
    {
        uiOutline.effectColor = activeColor;
    }
    private void handleRelease()
    {
        uiOutline.effectColor = inactiveColor;
    }
}
