/*
 * Start screen mode that lists saved games. Enter activates the object instead of scaling it,
 * refreshes the library and listens to the create button. Picking a game ends any forced flow,
 * loads the game and switches to the library's transition mode. Creating a game starts forced
 * flow, adds the new game to the library, sends an analytics event and moves to the create
 * button's mode.
 */
using UnityEngine;
using UnityEngine.Assertions;
using GarvaRio;
using DG.Tweening;
using GameBuilder;
using UnityEngine.UI;

namespace GameBuilder {
	public class Splash : Mode
	{
		public BuildManager manager;
		public GameLibrary gameLibrary;
		public ModeSwitchAction uiButtonCreate;
        public AutoType myGamesAuto;


		public override void Init ()
		{
			base.Init ();
            myGamesAuto.Run();
		}

		public override void Enter ()
		{
            gameObject.SetActive(true);
			gameLibrary.RefreshScoller();
			uiButtonCreate.uiButton.OnClick += handleCreateButton;
		}

		public override void Exit ()
		{
			gameObject.SetActive(false);
			uiButtonCreate.uiButton.OnClick -= handleCreateButton;
		}


		public void SelectGame(Game game)
		{
            if (controller.shouldForceFlow) {
                controller.ForceFlowComplete();
            }
			manager.SetGame (game);
			controller.SwitchMode (gameLibrary.transitionMode);
		}

		private void handleCreateButton()
		{
            controller.shouldForceFlow = true;
			Game game = manager.CreateGame ();
			gameLibrary.CreateLibraryItem (game);
            CustomAnalytics.SendSimpleEvent(CustomAnalytics.Event.BuilderStartCreatingNewGame);
			controller.SwitchMode (uiButtonCreate.mode);
		}




	} 
}
