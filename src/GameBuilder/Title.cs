/*
 * Game title entry mode. Tapping the keyboard trigger opens the overlay keyboard with the field's
 * current text. When input completes, the text is copied into the field and the continue button is
 * enabled. If the text is empty, the button is disabled and its inner image is shrunk to zero.
 * Continuing saves the field's text as the title, then either advances forced flow or goes back.
 * Enter fills the field from the loaded game and subscribes all three handlers; Exit removes them.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

using GarvaRio;
using DG.Tweening;
using TMPro;

namespace GameBuilder {
	public class Title : Mode
	{
		public BuildManager manager;
		public TMP_InputField uiInput;
        public KeyboardTrigger keyboardTrigger;
        public AutoType autoType;
        public ModeSwitchAction modeSwitchAction;
        public Image modeSwitchActionInner;

        public override void Init()
        {
            base.Init();
        }

        public override void Enter()
        {
            base.Enter();
            // Detached on each entry (after the action's own Start has subscribed); clicks are
            // handled by handleChoiceSelect while the screen is open.
            modeSwitchAction.DeInit();
            autoType.Run();
            keyboardTrigger.uiButton.OnClick += handleKeyboardTrigger;
            modeSwitchAction.uiButton.OnClick += handleChoiceSelect;
            OverlayController.Instance.keyboard.OnInputComplete += handleKeyboardInput;
            // With no game loaded, the field keeps whatever text it already had.
            if (manager.game != null) {
                uiInput.text = manager.game.title;
            }
		}

		public override void Exit ()
		{
			base.Exit ();
            keyboardTrigger.uiButton.OnClick -= handleKeyboardTrigger;
            modeSwitchAction.uiButton.OnClick -= handleChoiceSelect;
            OverlayController.Instance.keyboard.OnInputComplete -= handleKeyboardInput;
        }

        private void handleKeyboardTrigger() {
            OverlayController.Instance.keyboard.InitWithText(uiInput.text);
        }
        private void handleKeyboardInput(string text) {
            if (text == string.Empty) {
                modeSwitchAction.uiButton.interactable = false;
                // The inner image is optional; when it is null, only interactable changes.
                if (modeSwitchActionInner != null) modeSwitchActionInner.gameObject.transform.localScale = new Vector3(0, 0, 0);
            } else {
                modeSwitchAction.uiButton.interactable = true;
                if (modeSwitchActionInner != null) modeSwitchActionInner.gameObject.transform.localScale = new Vector3(1, 1, 1);
            }
            uiInput.text = text;
        }

        private void handleChoiceSelect ()
		{
			manager.SetTitle (uiInput.text);

			if (controller.shouldForceFlow) {
				controller.SwitchMode (modeSwitchAction.mode);
			} else {
				controller.Back ();
			}
		}
	} 
}
