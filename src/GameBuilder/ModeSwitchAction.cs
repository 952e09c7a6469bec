/*
 * Button component that sends its StateController to a set Mode when clicked. Awake caches the
 * button and Start subscribes to it. DeInit lets an owning screen detach the click so the screen
 * can handle the button itself, and SwitchMode can also be called directly.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace GameBuilder {
    [RequireComponent(typeof(UIButton))]
	public class ModeSwitchAction : MonoBehaviour
	{
		[Header ("Wire Deps")]
		public StateController stateController;
		public Mode mode;

        [HideInInspector]
		public UIButton uiButton;

		void Awake ()
		{
			uiButton = GetComponent<UIButton>();
		}

		void Start()
		{
			uiButton.OnClick += handleClick;
		}

		void OnDestroy()
		{
			uiButton.OnClick -= handleClick;
		}

		public void Init(StateController controller, Mode mode)
		{
			stateController = controller;
			this.mode = mode;
		}
		public void DeInit()
		{
			if (uiButton != null) {
				uiButton.OnClick -= handleClick;
			}
		}
        
		private void handleClick()
		{
			SwitchMode();
		}

		public void SwitchMode()
		{
            stateController.SwitchMode(mode);
		}
	} 
}
