using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



/*
 * ========================
 * UI BUTTON OUTLINE [v3.0]
 * ========================
 * UI handling - Sets the color of the images attached to the child of the parent object if pressed or clicked.
 */
[RequireComponent(typeof(Image))]
public class UIButtonOutline : UIButton
{
    // This outlines the object - We therefore need to highlight that
    [HideInInspector]
    public Image uiOutline;

    [Header("Outline Properties")]
    public Color inactiveColor;
    public Color activeColor;

    /// <summary>
    /// Requires the Image; base.Awake is not called, so rect stays unset.
    /// </summary>
    public override void Awake()
    {
        uiOutline = GetComponent<Image>();
        uiOutline.color = inactiveColor;

        addListeners();
    }
    void OnDestroy()
    {
        removeListeners();
    }
    private void addListeners()
    {
        OnDown += handlePress;
        OnUp += handleRelease;
    }
    private void removeListeners()
    {
        OnDown -= handlePress;
        OnUp -= handleRelease;
    }

    /// <summary>
    /// Removing the listeners first keeps the selected colour from being reset by the next release.
    /// </summary>
    public void SelectAndRemoveListeners(bool useDelay = false)
    {
        removeListeners();
        if (!useDelay)
            uiOutline.color = activeColor;

        else
            DelaySelection();
    }
    /// <summary>
    /// Calling this twice without a select in between adds the handlers twice.
    /// </summary>
    public void DeSelectAndAddListeners(bool useDelay = false)
    {
        addListeners();
        if (!useDelay)
            uiOutline.color = inactiveColor;

        else
            DelayDeSelection();
    }

    private void handlePress()
    {
        uiOutline.color = activeColor;
    }
    private void handleRelease()
    {
        uiOutline.color = inactiveColor;
    }

    /// <summary>
    /// The colour change waits 0.1 s, the length of the punch, so it starts after the squash.
    /// </summary>
    public void DelaySelection()
    {
        // Scale on Press
        transform.DOPunchScale(new Vector3(-0.1f, -0.1f, -0.1f), 0.1f, 10, 1).Play();
        // Outline on Press
        uiOutline.DOColor(activeColor, 0.2f).SetDelay(0.1f).Play();
    }
    public void DelayDeSelection()
    {
        // Scale on Press
        transform.DOPunchScale(new Vector3(-0.1f, -0.1f, -0.1f), 0.1f, 10, 1).Play();
        // Outline on Press
        uiOutline.DOColor(inactiveColor, 0.2f).SetDelay(0.1f).Play();
    }

    /// <summary>
    /// A press flash: the colour goes to active in 0.2 s, then back to inactive in 0.2 s.
    /// </summary>
    public void SimulatePress()
    {
        // Scale on Press
        transform.DOPunchScale(new Vector3(-0.1f, -0.1f, -0.1f), 0.1f, 10, 1).Play();
        // Outline on Press
        uiOutline.DOColor(activeColor, 0.2f).OnComplete(() =>
        {
            uiOutline.DOColor(inactiveColor, 0.2f).Play();
        }).Play();
    }
}
