/*
 * Counts logo verification events from a CaptureController and shows the running total as text;
 * clicking the element resets the total to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class VerifiedFrameCountDebugDisplay : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private CaptureController captureController;
    [SerializeField]
    private Text          _displayText;
    
    /// <summary>
    /// Not reset on disable, so the count carries over when the component is toggled off and on.
    /// </summary>
    private int           _verifiedFrameCount;

    private void OnEnable()
    {
        captureController.OnLogoVerified += IncrementVerifiedFrameCount;
    }

    private void OnDisable()
    {
        captureController.OnLogoVerified -= IncrementVerifiedFrameCount;
    }

    private void IncrementVerifiedFrameCount()
    {
        _verifiedFrameCount++;
        UpdateDisplayText();
    }

    /// <summary>
    /// The event data is not checked, so any click resets the count.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        _verifiedFrameCount = 0;
        UpdateDisplayText();
    }

    private void UpdateDisplayText()
    {
        _displayText.text = _verifiedFrameCount.ToString();
    }
}
