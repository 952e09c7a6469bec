using GarvaRio;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base for hub popups: Start attaches the shared background and dismiss button to the first menu
/// panel, and dismissal returns them to PopupMaster.
/// </summary>
public class UIPopupMenu : MonoBehaviour {
  // Panels
  public List<UIMenuPanel> menuPanels;

  // VARS
  public int currentIndex;
  public bool isAlwaysInScene;
  // Optional action invoked when escape is pressed
  public delegate void DismissAction();
  /// <summary>
  /// Static, so a handler set by any popup replaces the default Escape behaviour for every open
  /// popup.
  /// </summary>
  public static event DismissAction dismissAction;
  [HideInInspector] public bool hasOwnBackground;
  [HideInInspector] public bool hasOwnDismiss;

  protected virtual void Start()
  {
    // Setup popup
    SetUp();
  }

  void Update()
  {
    // Every active popup runs this, so one Escape press dismisses all popups open at that moment.
    if(Input.GetKeyUp(KeyCode.Escape) == true)
    {
      // Check if it has its own dimiss action
      if(dismissAction == null)
      {
        DismissImmediate();
      }
      else
      {
        // Call specific action
        dismissAction();
      }
    }
  }

  protected virtual void OnDestroy()
  {
    // Unsubscribes again in case the object is destroyed without going through a dismissal.
    DismissButton.Instance.OnClick -= Dismiss;
  }

  // DISMISSALS ----------

  public virtual void Dismiss()
  {
    DismissAndReturnTween();
  }

  /// <summary>
  /// Gives callers the scale-down tween so they can chain work after the popup has closed.
  /// </summary>
  public Tween DismissAndReturnTween()
  {
    // Set overlay off
    OverlayController.Instance.ui.SetState(ActiveState.OFF);

    // Hide background
    if(hasOwnBackground) { DismissButton.Instance.uiMovable.Hide_Animated(); }

    // Unsubscribe
    DismissButton.Instance.OnClick -= Dismiss;

    // Scale popup down
    return transform.DOScale(0, UIAnimationManager.speedMedium).OnComplete(() => 
    {
      // Return popup master children
      DismissButton.Instance.transform.SetParent( PopupMaster.Instance.transform );
      // The shared dismiss button and background are moved back before a possible Destroy,
      // otherwise they would be destroyed along with this popup.
      PopupBackground.Instance.transform.SetParent( PopupMaster.Instance.transform );

      // Set overlay off
      OverlayController.Instance.ui.SetState(ActiveState.OFF);

      // Either destroy or stay in scene
      if(!isAlwaysInScene) { Destroy(gameObject); }

      // Reactivate dismiss button
      DismissButton.Instance.interactable = true;
    });
  }

  /// <summary>
  /// Same cleanup as the animated path, done in the same frame with no tween.
  /// </summary>
  public void DismissImmediate()
  {
    // Set overlay off
    OverlayController.Instance.ui.SetState(ActiveState.OFF);

    // Hide background
    if(hasOwnBackground) { DismissButton.Instance.uiMovable.Hide_Animated(); }

    // Unsubscribe
    DismissButton.Instance.OnClick -= Dismiss;

    // Scale popup down
    transform.localScale = Vector3.zero;

    // Return popup master children
    DismissButton.Instance.transform.SetParent( PopupMaster.Instance.transform );
    PopupBackground.Instance.transform.SetParent( PopupMaster.Instance.transform );

    // Set overlay off
    OverlayController.Instance.ui.SetState(ActiveState.OFF);

    // Either destroy or stay in scene
    if(!isAlwaysInScene) { Destroy(gameObject); }

    // Reactivate dismiss button
    DismissButton.Instance.interactable = true;
  }

  // UTILITIES ----------

  void GetMenuPanels()
  {
    var panels = gameObject.GetComponentsInChildren<UIMenuPanel>();
    // GetComponentsInChildren returns an empty array rather than null when nothing matches, so
    // this check does not stop an empty result.
    if( panels == null ) { return; }

    foreach(UIMenuPanel panel in panels)
    {
      if(panel != null)
      {
        // Appends without clearing, so calling SetUp twice adds each panel twice.
        menuPanels.Add(panel);
      }
    }
  }

  public void SetUp()
  {
    if(PopupMaster.Instance != null)
    {
      // Set overlay on
      OverlayController.Instance.ui.SetState(ActiveState.ON);

      // Setup popup
      gameObject.SetActive(true);
      // The popup is made a child of PopupMaster and starts at zero scale so it grows in from the
      // centre.
      transform.SetParent( PopupMaster.Instance.transform );
      transform.localPosition = Vector3.zero;
      transform.localScale = Vector3.zero;
      transform.DOScale(Vector3.one, UIAnimationManager.speedMedium);
    }

    // Get all menu panels in the hierarchy
    GetMenuPanels();

    // If it is not a stable popup
    if(!hasOwnBackground) { PopupBackground.Instance.Attach( menuPanels[0].gameObject.transform ); }
    // menuPanels[0] is indexed here, so a popup with no UIMenuPanel in its hierarchy throws at
    // this point unless it has both its own background and its own dismiss.
    if(!hasOwnDismiss) 
    { 
      DismissButton.Instance.Attach( menuPanels[0].gameObject.transform ); 
      DismissButton.Instance.OnClick += Dismiss;
    }
  }
}
