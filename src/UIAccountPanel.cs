/*
 * The base for each step of the account popup. It holds the next button, the step label and the
 * title. By default, pressing next slides this panel out to the left, activates the next panel in
 * the controller's list, and then updates the links and the title.
 */
using DG.Tweening;
using UnityEngine;


public abstract class UIAccountPanel : UIMenuPanel
{
	public UIButton nextButton;

	[HideInInspector]
	public string step;

	[HideInInspector]
	public string panelTitle;

	public virtual void Start()
	{
		// The null check lets panels that have no next button use this base.
		if (this.nextButton != null)
		{
			this.nextButton.OnClick += this.HandleNextButtonPressed;
		}
	}

	public virtual void OnDestroy()
	{
		if (this.nextButton != null)
		{
			this.nextButton.OnClick -= this.HandleNextButtonPressed;
		}
	}

	public virtual void HandleNextButtonPressed()
	{
		// The index is taken before the tween, and currentIndex changes only once the slide-out
		// completes.
		int newIndex = this.controller.currentIndex + 1;
		this.Deactivate(GarvaRio.Direction.Left).OnComplete(delegate
		{
			this.controller.menuPanels[newIndex].Activate(GarvaRio.Direction.Left);
			UIPopupAccountManager.Instance.AttachExternalLinks(this.controller.menuPanels[newIndex].transform);
			UIPopupAccountManager.Instance.UpdateTitle(this.controller.menuPanels[newIndex] as UIAccountPanel);
			this.controller.currentIndex = newIndex;
		});
	}
}
