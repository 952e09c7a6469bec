/*
 * Opens and closes the help bubble by tweening its x scale to 1 or 0, with isOpen recording which
 * was last requested.
 */
using UnityEngine;
using DG.Tweening;

public class HelpButton : UIButton {
	public GameObject helpBubble;
	[HideInInspector]
	public bool isOpen;
	
	public void ToggleBubble() {
		if(isOpen == true) {
			CloseBubble();
		} else {
			OpenBubble();
		}
	}

	public void OpenBubble() {
		helpBubble.transform.DOScaleX(1, UIAnimationManager.speedMedium).Play();
		isOpen = true;
	}

	public void CloseBubble() {
		helpBubble.transform.DOScaleX(0, UIAnimationManager.speedMedium).Play();
		isOpen = false;
	}
}
