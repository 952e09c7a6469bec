/*
 * Play-test mode that runs the game being built. Init caches each canvas's GraphicRaycaster and
 * registers the UI camera. Enter activates the background and turns gameplay on, keeping the
 * returned player. It puts gameplay into test mode pointing back at the map mode, snaps the
 * gameplay camera, and starts the locale's music at normal time scale. Exit reverses these steps,
 * clears the saved map state and inventory, and returns to builder music.
 */
using UnityEngine;
using UnityEngine.UI;

using GarvaRio;

namespace GameBuilder {
	public class Test : Mode
	{
		[Header ("Wire Deps")]
		public BuildManager manager;

        public Camera [] cameras;
        public Canvas [] canvases;
        public Map mapMode;
        public Camera uiCamera;

        private GraphicRaycaster[] _raycasters;
        public bool shouldHideStuff = false;
        [HideInInspector]
        public PlayerController player;


public override void Init()
{
    base.Init();
    // One raycaster per canvas, in the same order, so input can be switched together with the
    // canvases.
    _raycasters = new GraphicRaycaster[canvases.Length];
    for (int i = 0; i < canvases.Length; i++)
    {
        _raycasters[i] = canvases[i].GetComponent<GraphicRaycaster>();
    }
    GameDepsController.Instance.SetUICamera(uiCamera);
}

   public override void Enter()
		{
            base.Enter();
            GameDepsController.Instance.gameBackground.Activate();

            // The returned player is kept so that Exit can unhook its death handler.
            player = GameDepsController.Instance.gameplayController.ToggleGameplay(GameplayController.ToggleState.On);
            GameDepsController.Instance.gameplayController.SetTestMode(controller as BuildStateController, mapMode);
            // The snap comes after gameplay is on and test mode is set.
            GameDepsController.Instance.gameplayController.gameplayCamera.GetComponent<SmoothFollow>().SnapToTarget();
			player.swapController.playerMovement.onPlayerDeath += handlePlayerDeath;
			SoundManager.Instance.StopAll (false);
            SoundManager.Instance.PlayMusic(manager.game.locale);
            GameDepsController.Instance.gameplayController.SetTimeScale(ActiveState.ON);
            // Builder views and their input are disabled only when shouldHideStuff is set; Exit
            // restores them under the same flag, and the builder's music in any case.
            if (shouldHideStuff) {
                foreach (Camera c in cameras) {
                    c.enabled = false;
                }
                foreach (Canvas c in canvases) {
                    c.enabled = false;
                }
                foreach (GraphicRaycaster r in _raycasters) {
                    r.enabled = false;
                }
            }
        }


		public override void Exit ()
		{
			base.Exit ();
            GameDepsController.Instance.gameBackground.DeActivate();
			// This is unhooked before gameplay is toggled off, because player is then replaced by
			// the toggle's return value.
			player.swapController.playerMovement.onPlayerDeath -= handlePlayerDeath;
			player = GameDepsController.Instance.gameplayController.ToggleGameplay (GameplayController.ToggleState.Off);
			// These are cleared after gameplay is off, so neither the map state nor the inventory
			// from a test run stays in PrefsManager.
			PrefsManager.Instance.currentMapState = null;
			PrefsManager.Instance.currentInventory = null;
            if (shouldHideStuff) {
                foreach (Camera c in cameras) {
                    c.enabled = true;
                }
                foreach (Canvas c in canvases) {
                    c.enabled = true;
                }
                foreach (GraphicRaycaster r in _raycasters) {
                    r.enabled = true;
                }
            }
			SoundManager.Instance.StopAll (false);
			SoundManager.Instance.PlayBuilderMusic ();
		}
		private void handlePlayerDeath()
		{
		}

	} 
}
