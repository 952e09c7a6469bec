/*
 * Turns EventSystem pointer callbacks into C# events that subclasses and other components
 * subscribe to. A non-interactable button still tracks holdingDown but raises nothing. A static
 * lock shared by every UIButton is set on pointer down and cleared on pointer up, and the base
 * click handler ignores clicks while it is set, so a click arriving while some button is held is
 * dropped.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

/*
 * =====================
 * BUTTON CORE [v3.0]
 * =====================
 * UIButton base class for all button subclasses
 * Description: Fires events and callbacks as needed.
 * OR Can also be used as a component to listen and read off of.
 */
public class UIButton : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler,  IPointerClickHandler
{
    public delegate void HandleClick();
    public event HandleClick OnClick;

    public delegate void HandleEnter();
    public event HandleEnter OnEnter;

    public delegate void HandleExit();
    public event HandleExit OnExit;

    public delegate void HandleDown();
    public event HandleDown OnDown;

    public delegate void HandleUp();
    public event HandleUp OnUp;


    [System.NonSerialized]
    public bool interactable = true;

    [HideInInspector]
    public RectTransform rect;
    private static bool _buttonLock = false;
 
    public bool holdingDown { get; protected set; }


    public virtual void Awake()
    {
        rect = transform as RectTransform;  
    }


    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        if (!interactable)
            return;

        if (OnEnter != null)
        {
            OnEnter();
        }
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        if (!interactable)
            return;

        if (OnExit != null)
        {
            OnExit();
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        // The lock and holdingDown are updated before the interactable check, so they stay in step
        // with the pointer even on disabled buttons.
        _buttonLock = true;
        holdingDown = true;
    
        if (!interactable)
            return;

        if (OnDown != null)
        {
            OnDown();
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        _buttonLock = false;
        holdingDown = false;

        if (!interactable)
            return;

        if (OnUp != null)
        {
            OnUp();
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (!interactable || _buttonLock == true)
            return;

        // Holding the lock around the OnClick call makes any base click handler reached from
        // inside a subscriber return early.
        _buttonLock = true;

        if (OnClick != null)
        {
            OnClick();
        }
        
        _buttonLock = false;
    }

    /// <summary>
    /// Raises OnClick without checking interactable or the lock. Subclasses need it because C# only
    /// lets the declaring class invoke an event.
    /// </summary>
    protected void FireClickEvent()
    {
        if (OnClick != null)
        {
            OnClick();
        }
    }
}
