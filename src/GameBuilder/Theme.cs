/*
 * Planet theme picker mode. Enter reloads unlocks, runs the title autoType and shows the planet
 * scroller. It detaches the queued theme button's own mode switch so selections come here, then
 * passes the unlocks to the scroller and listens for scroll changes. Selecting an unlocked locale
 * stores the theme, then either continues forced flow to the button's mode or goes back. Each
 * scroll change shows the next button only for an unlocked planet and shows the unlock panel
 * otherwise.
 */
using UnityEngine;

using GarvaRio;
using DG.Tweening;


namespace GameBuilder {
	public class Theme : Mode
	{
		public BuildManager manager;
        public AutoType autoTypeTitle;
        public PlanetScrollController planetScrollController;

        private IUnlocks _unlocks;
        public GameObject nextButton;
        public PlanetInfo unlockPlanetInfo;

		public override void Init ()
		{
			base.Init ();
		}

		public override void Enter ()
		{
			base.Enter ();
            _unlocks = new Unlocks();
            _unlocks.Load(PrefsManager.Instance.unlocks);
            autoTypeTitle.Run();
            planetScrollController.gameObject.SetActive(true);
            planetScrollController.queuedThemeButton.modeSwitchAction.DeInit();
            planetScrollController.queuedThemeButton.OnSelect += handleThemeSelect;
            planetScrollController.SetUnlocks(_unlocks, false);
            planetScrollController.onScrollSelectionChanged += onScrollItemChanged;
		}

		public override void Exit ()
		{
			base.Exit ();
            planetScrollController.queuedThemeButton.OnSelect -= handleThemeSelect;
            planetScrollController.gameObject.SetActive(false);
            planetScrollController.onScrollSelectionChanged -= onScrollItemChanged;
		}

        private void handleThemeSelect (Locale choice, Mode mode)
		{
			// A locked locale only logs a line and changes nothing.
			if (!_unlocks.IsUnlocked(choice)) {
				Debug.Log ("Locked option");
				return;
			}
			manager.SetTheme (choice);

			if (controller.shouldForceFlow) {
				controller.SwitchMode (mode);
			} else {
				controller.Back ();
			}
		}

        public void onScrollItemChanged(PlanetScrollItem item) {
            bool unlocked = _unlocks.IsUnlocked(item.locale);
            nextButton.SetActive(unlocked);
            if (unlocked) {
                unlockPlanetInfo.Hide();
            }
            else {
                unlockPlanetInfo.Show();

            }
        }
	} 
}
