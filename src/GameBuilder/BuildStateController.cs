/*
 * Top-level menu state controller for the game builder scene: it registers itself as the static
 * instance, marks the current scene, starts in Home mode and adds two rules to mode switching.
 */
using UnityEngine;
using TMPro;

namespace GameBuilder {
public class BuildStateController : StateController {
    public static BuildStateController Instance;
    public GameLibrary myGamesLibrary;


    public Mode mapMode;

    public override void SwitchMode(Mode mode) {
		// Special rule for shutting off the menu on a B button press.
		if (currentMode == modes[(int)MenuMode.Home] && mode == modes[(int)MenuMode.Home]) {
			SceneController.Instance.GoTo(SceneName.Home);
			return;
		}

        // Going from Splash to Home rereads the saved games' meta from disk before the switch.
        if (currentMode == modes[(int)MenuMode.Splash] && mode == modes[(int)MenuMode.Home]) {
            myGamesLibrary.LoadMyGamesMeta();
        }

		base.SwitchMode(mode);
	}

    void Awake () {
        // Only the first instance is kept; a later one leaves Instance unchanged.
        if (Instance == null) {
            Instance = this;
        }

        SceneController.CurrentScene = SceneName.GameBuilder;
    }

    public override void Start() {


        InteractionSetup();
        Init();
    }

    public override void InteractionSetup() {
        base.InteractionSetup();
    }

    public override void Init()
	{
		base.Init();
        currentMode = modes[(int)MenuMode.Home];
    }

    //   TRANSITIONING

    public override void ForceFlowComplete() {
        base.ForceFlowComplete();
    }
}
}
