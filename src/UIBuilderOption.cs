using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Unity adds the required Image and Outline components, and Awake looks them up, so the two fields
/// are set before any other method uses them.
/// </summary>
[RequireComponent(typeof (UnityEngine.UI.Image))]
[RequireComponent(typeof (UnityEngine.UI.Outline))]
public class UIBuilderOption : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
  [HideInInspector]
  public Outline uiOutline;
  [HideInInspector]
  public Image uiImage;
  [NonSerialized]
  public bool interactable = true;

  public event UIBuilderOption.HandleClick OnClick;

  public virtual void Awake()
  {
    this.uiImage = this.GetComponent<Image>();
    this.uiOutline = this.GetComponent<Outline>();
    // The outline starts hidden and is shown only between Activate and DeActivate.
    this.uiOutline.enabled = false;
    this.interactable = true;
  }

  public virtual void Reset()
  {
  }

  public virtual void Activate()
  {
    this.uiOutline.enabled = true;
  }

  public virtual void DeActivate()
  {
    this.uiOutline.enabled = false;
  }

  public void ManualSelect()
  {
    if (this.OnClick == null)
      return;
    this.OnClick(this);
  }

  public void OnPointerClick(PointerEventData eventData)
  {
    if (!this.interactable)
      return;
    if (this.OnClick != null)
      this.OnClick(this);
  }

  /// <summary>
  /// Handlers get the option that raised the event, so one handler can serve several options.
  /// </summary>
  public delegate void HandleClick(UIBuilderOption option);
}
