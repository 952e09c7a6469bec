/*
 * Map mode for placing the hero. Init prepares the visualizer and hands it to the build manager.
 * While the mode is entered, selecting a tile sets the hero's location and, in forced flow,
 * completes the flow. Enter also activates the visualizer's current tile, if it has one, and shows
 * game settings for the current game. Exit removes the subscription and hides both the visualizer
 * and the settings.
 */
using UnityEngine;
using GarvaRio;
using GameBuilder;
using DG.Tweening;
using UnityEngine.Assertions;

namespace GameBuilder {
	public class Map : Mode
	{
        public BuildManager manager;
        public MapVisualizer visualizer;
        public RoomEditController roomEditController;
        public GameSettings gameSettings;

	    public override void Init ()
		{
			base.Init ();
			visualizer.Init ();
			manager.mapVisualizer = visualizer;
            
		}

		public override void Enter ()
		{
			base.Enter ();

			visualizer.OnTileSelect += handleRoomSelect;
			visualizer.Activate ();

			if (visualizer.currentActiveTile != null) {
                visualizer.currentActiveTile.Activate();
            }
            gameSettings.Init(manager.game);
            gameSettings.Show();
		}

		public override void Exit()
		{
			base.Exit();
			visualizer.OnTileSelect -= handleRoomSelect;
			visualizer.DeActivate ();
            gameSettings.Hide();
		}
        
        private void handleRoomSelect(WorldLocation worldLoc)
		{
            manager.SetHeroLocation(worldLoc);
            if (controller.shouldForceFlow) {
                controller.ForceFlowComplete();
            }
		}
	} 
}
