/*
 * Character picker mode. Each Enter reloads unlock data from saved prefs, runs autoType and slides
 * the two clash panels in. It then refreshes every choice button: it shows the avatar for the
 * game's locale and detaches the button's own mode switch. An unlocked button is enabled with a
 * select handler; a locked one is greyed out and disabled. Tapping an unlocked choice stores the
 * character and slides the panels out; once that tween completes, it either moves on to the
 * choice's mode in forced flow or goes back. Exit removes the select handlers.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections.Generic;
using GarvaRio;
using DG.Tweening;
using UnityEngine.UI;

namespace GameBuilder {
	public class CharacterSelect : Mode {
		[Header ("Wire Deps")]
		public BuildManager manager;
		public HeaderBar header;
		public List<CharacterChoice> characterButtons;

		public Material lockedMaterial;
		public Material unlockedMaterial;

		[Header ("Character Clash")]
		public RectTransform clashRectLeft;
		public RectTransform clashRectRight;
		private Sequence clashSequence;

		public Vector2 visibleLeftPosition;
		public Vector2 visibleRightPosition;
		public Vector2 hiddenLeftPostion;
		public Vector2 hiddenRightPostion;
        public RectTransform titleRect;
        public AutoType autoType;

        /// <summary>
        /// Tint for locked thumbnails; unlocked ones are set to plain white.
        /// </summary>
        private Color _lockedColor = new Color(0.3f, 0.3f, 0.3f);
        private IUnlocks _unlocks;
        /// <summary>
        /// Set by the first accepted choice and reset on each Enter, so a visit advances the flow
        /// at most once.
        /// </summary>
        private bool _choiceMade;

		public override void Init ()
		{
			base.Init ();
			// The panels start off-screen; Enter animates them in.
			clashRectLeft.anchoredPosition = hiddenLeftPostion;
			clashRectRight.anchoredPosition = hiddenRightPostion;
			ScaleForAspect.Instance.ScaleCharacterButtonContainers();
		}
		public override void Enter ()
		{
			base.Enter ();
            _unlocks = new Unlocks();
            _unlocks.Load(PrefsManager.Instance.unlocks);
            _choiceMade = false;
            autoType.Run();
			clashEnter ();
			for (int i = 0; i < characterButtons.Count; i++) {
				CharacterChoice charChoice = characterButtons [i];
				charChoice.thumb.DisplayHeroAvatar (charChoice.choice, manager.game.locale);
				// Removes the ModeSwitchAction's click handler, so a tap reaches
				// handleChoiceSelect instead of switching mode directly.
				charChoice.modeSwitch.DeInit ();
                if (_unlocks.IsUnlocked(charChoice.choice)) 
                {
                        EnableCharacter(charChoice.choice, true);
                        charChoice.GetComponent<UIButton>().enabled = true;
                    // Exit unsubscribes this handler, so each Enter and Exit pair adds it once and
                    // removes it once.
                    charChoice.OnSelect += handleChoiceSelect;
                }
                else
                {
                    EnableCharacter(charChoice.choice, false);
                    characterButtons[i].OnSelect -= handleChoiceSelect;
                    charChoice.GetComponent<UIButton>().enabled = false;
                }

			}
		}

		public override void Exit ()
		{
			base.Exit ();

			for (int i = 0; i < characterButtons.Count; i++) {
				characterButtons [i].OnSelect -= handleChoiceSelect;
			}
		}

		/// <summary>
		/// Both panel tweens run together for 0.3 seconds. The first one is returned so a caller
		/// can attach a completion, and it ends with the sequence because both tweens have the same
		/// length.
		/// </summary>
		private Tween clashEnter()
		{
			clashSequence = DOTween.Sequence ();

			Tween a = clashRectLeft.DOAnchorPos (visibleLeftPosition, 0.3f);
			Tween b = clashRectRight.DOAnchorPos (visibleRightPosition, 0.3f);

			clashSequence.Join (a);
			clashSequence.Join (b);
			clashSequence.Play();

			return a;

		}
		private Tween clashExit()
		{
			clashSequence = DOTween.Sequence ();

			Tween a = clashRectLeft.DOAnchorPos (hiddenLeftPostion, 0.3f);
			Tween b = clashRectRight.DOAnchorPos (hiddenRightPostion, 0.3f);

			clashSequence.Join (a);
			clashSequence.Join (b);
			clashSequence.Play();

			return a;

		}
		private void EnableCharacter(CharacterOption hero, bool enableHero)
		{
			// Buttons are matched by their choice; a hero with no button only logs a warning.
			CharacterChoice charChoice = characterButtons.Find (x => x.choice == hero);
			if (charChoice != null) {
				Image img = charChoice.thumb.GetComponent<Image> ();
                img.color = (enableHero) ? Color.white : _lockedColor;
			}
			else {
				Debug.LogWarning ("Hero " + hero + " is not a selection");
			}
		}
        
        private void handleChoiceSelect (CharacterOption choice, Mode mode)
		{
			if (!_unlocks.IsUnlocked(choice)) {
				Debug.Log ("Locked choice");
				return;
			}
			// Only the first tap counts while the clash panels slide away.
			if (_choiceMade) return;
			_choiceMade = true;
			manager.SetCharacter (choice);
            // The mode switch or Back waits until the panels have left the screen.
            clashExit().OnComplete(()=> {
                if (controller.shouldForceFlow) {
                    controller.SwitchMode(mode);
                }
                else {
                    controller.Back();
                }
            });
		}
	} 
}
