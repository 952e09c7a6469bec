/*
 * Help popup that uses its own background and, in the Home scene, hides the nav button by scaling
 * it to zero until the popup is destroyed.
 */
using UnityEngine;

public class UIPopupHelp : UIPopupMenu {

	private void Awake()
	{
		hasOwnBackground = true;
	}

	protected override void Start()
	{
		base.Start();
		if(SceneController.CurrentScene == SceneName.Home)
			NavButton.Instance.transform.localScale = Vector3.zero;
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		if(SceneController.CurrentScene == SceneName.Home)
			NavButton.Instance.transform.localScale = Vector3.one;
	}
}
