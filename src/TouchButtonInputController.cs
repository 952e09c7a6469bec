/*
 * Pointer events on the button set its flags, and LateUpdate clears the one-frame flags (press,
 * release, drag release) at each frame's end, while buttonHeld lasts from press to release;
 * _dragged, set once a drag begins, decides which release flag is raised.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An on-screen button (jump, attack, talk): press and release flags last one frame; a release
/// after a drag counts as a drag release instead.
/// </summary>
public class TouchButtonInputController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler
{
    public bool buttonPressedThisFrame { get; private set; }
    public bool buttonReleasedThisFrame { get; private set; }
    public bool buttonHeld { get; private set; }
    public bool buttonDragReleasedThisFrame { get; private set; }

    private bool _dragged;

    public void OnPointerDown(PointerEventData eventData)
    {
        buttonPressedThisFrame = buttonHeld = true;
        _dragged = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A release with no press still held, such as after Reset, raises no flag.
        if (!buttonHeld)
            return;
        buttonHeld = false;
        if (_dragged)
            buttonDragReleasedThisFrame = true;
        else
            buttonReleasedThisFrame = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _dragged = true;
    }

    /// <summary>
    /// Left empty on purpose: the EventSystem sends OnBeginDrag only to an object that handles
    /// IDragHandler.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }

    void LateUpdate()
    {
        buttonPressedThisFrame = buttonReleasedThisFrame = buttonDragReleasedThisFrame = false;
    }

    public void Reset()
    {
        // _dragged is left as it is, since the next OnPointerDown clears it.
        buttonPressedThisFrame = buttonReleasedThisFrame = buttonHeld = buttonDragReleasedThisFrame = false;
    }
}
