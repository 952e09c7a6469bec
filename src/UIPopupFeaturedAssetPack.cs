/*
 * Drives a featured asset pack popup with two panels. View assets shrinks the title panel and,
 * once that finishes, grows the assets panel. Each download button shrinks one panel and then
 * destroys the whole popup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupFeaturedAssetPack : UIPopupMenu {
	
	public UIButton viewAssetsButton;
	public UIButton downloadPackOne;
	public UIButton downloadPackTwo;
	public UIMenuPanel titlePanel;
	public UIMenuPanel viewAssetsPanel;
	protected override void Start() {

		viewAssetsButton.OnClick += HandleViewAssetsButtonPressed;
		downloadPackOne.OnClick += HandleDownloadPackOnePressed;
		downloadPackTwo.OnClick += HandleDownloadPackTwoPressed;
	}

	private void HandleViewAssetsButtonPressed() {

		// OnComplete chains the growth so the two panels never animate at once. Each step lasts
		// speedMedium, 0.25 with the default value.
		titlePanel.transform.DOScale(0f, UIAnimationManager.speedMedium).Play().OnComplete(()=>
		{
			viewAssetsPanel.transform.DOScale(1, UIAnimationManager.speedMedium).Play();
		});
		
	}

	private void HandleDownloadPackOnePressed()
	{
		titlePanel.transform.DOScale(0f, UIAnimationManager.speedMedium).Play().OnComplete(() => Destroy(gameObject));
	}
	
	private void HandleDownloadPackTwoPressed()
	{
		viewAssetsPanel.transform.DOScale(0f, UIAnimationManager.speedMedium).Play().OnComplete(() => Destroy(gameObject));
	}
}
