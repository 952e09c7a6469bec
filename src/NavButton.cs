/*
 * Keeps one nav button that toggles the nav menu on click and moves between the popup layer and
 * the header bar. Awake keeps the first instance and destroys later copies. Start records the rest
 * position and the circle's original inactive color, which Activate and Deactivate reuse, so those
 * must not run before Start.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NavButton : UIButton {

	public static NavButton Instance;

	Vector2 initialRectPosition;

	public UIButtonOutline hamburger;
	public Color initialCircleInactiveColor;

	#region Refs

	[HideInInspector] public UIButtonOutline uiButton;

	#endregion
	
	public override void Awake() {
		base.Awake();

		if (Instance == null) {
			Instance = this;

			uiButton = transform.GetComponentInChildren<UIButtonOutline>();
		} else {
			Destroy(gameObject);
		}
	}

	private void Start() {
		initialRectPosition = rect.anchoredPosition;
		// Saved here before Activate overwrites inactiveColor, so Deactivate can restore the
		// original from it.
		initialCircleInactiveColor = uiButton.inactiveColor;
		uiButton.OnClick += HandleNavButtonPressed;
	}
	
	 void OnDestroy() {
		// A copy destroyed in its Awake never got uiButton.
		if (uiButton != null)
			uiButton.OnClick -= HandleNavButtonPressed;
	}


	void HandleNavButtonPressed() {
		if (UINavMenu.Instance.isActive)
			UINavMenu.Instance.Deactivate();
		else
			UINavMenu.Instance.Activate();
	}

	public void Activate() {
		if (PopupMaster.Instance != null)
			transform.SetParent(PopupMaster.Instance.transform);

		// SetParent keeps the world pose, so local scale and anchored position are reset after the
		// parent changes.
		transform.localScale = Vector3.one;
		rect.anchoredPosition = initialRectPosition;

		hamburger.uiOutline.color = hamburger.activeColor;
		uiButton.uiOutline.color = uiButton.activeColor;
		uiButton.inactiveColor = uiButton.activeColor;
	}

	public void Deactivate() {
		if (HeaderBar.Instance != null) {
			transform.SetParent(HeaderBar.Instance.transform);
		}

		transform.localScale = Vector3.one;
		rect.anchoredPosition = initialRectPosition;
		hamburger.uiOutline.color = hamburger.inactiveColor;
		uiButton.inactiveColor = initialCircleInactiveColor;
		uiButton.uiOutline.color = uiButton.inactiveColor;
	}

}
