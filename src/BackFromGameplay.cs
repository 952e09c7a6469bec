/*
 * Makes a button return to the Home scene during gameplay, while in the editor the mode-switch
 * action handles it instead. InitForGameplay subscribes the click handler and disables the mode
 * switch, InitForEditor undoes both, and OnDestroy unsubscribes.
 */
using GameBuilder;
using UnityEngine;

[RequireComponent(typeof(UIButton))]
[RequireComponent(typeof(ModeSwitchAction))]
public class BackFromGameplay : MonoBehaviour {

    public UIButton uiButton;
    public ModeSwitchAction modeSwitch;

    public void InitForGameplay() {
        uiButton.OnClick += handleClick;
        modeSwitch.DeInit();
        this.modeSwitch.enabled = false;
    }

    public void InitForEditor() {
        uiButton.OnClick -= handleClick;
        this.modeSwitch.enabled = true;
    }

    public void ModeSwitchInit(StateController controller, Mode mode) {
        modeSwitch.Init(controller, mode);
    }

	void OnDestroy () {
		uiButton.OnClick -= handleClick;
	}

	private void handleClick() {
        ClashCanvas.Instance.ClashToScene(SceneName.Home);
	}
}
