/*
 * Turns presses and drags on a UI rect into a left or right flag by comparing the pointer's screen
 * x with the screen x of the rect's position. That midpoint is computed in Start and again on
 * every OnGUI call while playing, so it follows the rect if it moves. Pointer down and drag events
 * set the direction. Pointer up, end drag, pointer exit and Reset clear both flags.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class DirectionalInputController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, 
  IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerExitHandler
{
  public Camera camera;

  public bool left { get; private set; }
  public bool right { get; private set; }

  private RectTransform _rectTransform;
  /// <summary>
  /// Screen-space x of the rect's pivot. A pointer at or to the right of it counts as right.
  /// </summary>
  private float _xMidpoint;

  private bool _isDragging = false;

  private void OnGUI()
  {
    if (!Application.isPlaying)
      return;
    
    Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(camera, _rectTransform.position);
    this._xMidpoint = screenPos.x;
  }

  void Start()
  {
    _rectTransform = this.transform as RectTransform;
    
    Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(camera, _rectTransform.position);
    this._xMidpoint = screenPos.x;

    if (camera == null) {
      Debug.LogError("No Camera Attached to directional input controller");
    }
  }

  void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
  {
    _isDragging = true;
    SetDirection(eventData.position.x);
  }

  void IDragHandler.OnDrag(PointerEventData eventData)
  {
    SetDirection(eventData.position.x);
  }

  void IEndDragHandler.OnEndDrag(PointerEventData eventData)
  {
    _isDragging = false;
    ClearDirection();
  }

  void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
  {
    SetDirection(eventData.position.x);
  }

  void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
  {
    // Clearing pointerDrag detaches the drag from this object, so moving off the rect ends the
    // drag here instead of in OnEndDrag.
    if (_isDragging) {
      _isDragging = false;
      eventData.pointerDrag = null;
    }

    ClearDirection();
  }

  void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
  {
    // While a drag is active, the release is left to OnEndDrag, which clears both _isDragging and
    // the direction.
    if (_isDragging) {
      return;
    }

    ClearDirection();
  }
  
  public void Reset() {
      ClearDirection();
  }

  private void ClearDirection()
  {
    left = false;
    right = false;
  }

  private void SetDirection(float xScreenPos)
  {
    // Exactly one flag ends up true. For example, with the midpoint at 400, a pointer at 400 gives
    // right true and left false, and a pointer at 399 gives left true.
    right = xScreenPos >= this._xMidpoint;
    left = !right;
  }
}
