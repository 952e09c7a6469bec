/*
 * End-of-game popup that stops other sounds, plays looping end music, shows the completed level
 * with its planet sprite and collected coins, and offers replay, return and an optional view of
 * newly unlocked content. Start reads the current game from the gameplay controller, decides
 * whether the unlock button is shown, and subscribes every button handler; OnDestroy removes them
 * again. The replay and return paths both save the inventory and map state and restore the time
 * scale before dismissing. The unlock view is reached by moving to the next menu panel; it plays a
 * celebration animation and then decorates preview boards from the game's theme.
 */
using System.Collections;
using System.Collections.Generic;
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GameBuilder;
using DG.Tweening;


public class UIPopupEndGame : UIPopupMenu
{
    public UIButton                seeUnlockedAssetsButton;
    public UIButton                replayButtonA;
    public UIButton                replayButtonB;
    public UIButton                backToMainButtonA;
    public UIButton                backToMainButtonB;
    public GameObject              noContentPanel;
    
    public UIBoard                 uiBoardWhiteC3;
    public UIBoard                 uiBoardGreenC2;
    public UIBoard                 uiBoardPurpleH2;
    public UIBoard                 uiBoardGreenA1;
    public UIBoard                 uiBoardGreenB1;
    public UIBoard                 uiBoardGreenC1;
    public UIBoard                 uiBoardRedD1;
    public UIBoard                 uiBoardRedE1;
    public UIBoard                 uiBoardRedF1;
    public UIBoard                 uiBoardGreenG1;
    public UIBoard                 uiBoardGreenH1;
    public UIBoard                 uiBoardGreenI1;
    public List<UIBoard>           blocks;
    
    public TextMeshProUGUI         coinStats;
    public TextMeshProUGUI         levelAndSide;
    public TextMeshProUGUI         localeUnlocked;
    public Image                   levelPlanet;
    public Image                   coinImage;
    public Sprite                  jabbasPalacePlanet;
    public Sprite                  mosEisleyPlanet;
    public Sprite                  hothPlanet;
    public Sprite                  endorPlanet;
    public Sprite                  deathStarPlanet;
    public Sprite                  darkSideCoin;
    public Sprite                  lightSideCoin;
    
    public GameObject              heroUnlock;
    public Animator                animator;
    
    public AudioSource             endGameIntro;
    public AudioSource             endGameLoop;
    
	public BuildStateController    buildStateController;

	public Mode                    mapMode;
    
    /// <summary>
    /// Start compares these against their default values to decide whether anything new was
    /// unlocked and the unlock screen should be offered.
    /// </summary>
    public CharacterOption         unlockedHero     { get; set; }

    public Locale                  unlockedLocale   { get; set; }
    
    void Awake()
    {
        // Set in Awake so both flags are in place before base.Start runs.
        hasOwnBackground    = true;
        hasOwnDismiss       = true;            // this pops up in code, so we'll dismiss it there.
    }
    
    protected override void Start()
    {
        base.Start();

        HandleSound();
        SetUnlockDetails(GameDepsController.Instance.gameplayController.currentGame);
        
        // If the player unlocked something new (even if they dont start a new game), auto-populate the "Unlock Screen" and give it focus
        if (unlockedHero != CharacterOption.Luke || unlockedLocale != Locale.None)
        {
            // This handler is only added here, but OnDestroy removes it in every case, which C#
            // allows for a delegate that was never added.
            seeUnlockedAssetsButton.gameObject.SetActive(true);
            noContentPanel.SetActive(false);
            seeUnlockedAssetsButton.OnClick += HandleSeeUnlockedAssetsButtonPressed;
        }
        else
        {
            seeUnlockedAssetsButton.gameObject.SetActive(false);
            noContentPanel.SetActive(true);
        }
        
        DisplayCoinAmount();
        
        // The celebration animator stays hidden until the unlock panel opens and makeItRainCo
        // enables it.
        animator.gameObject.SetActive(false);

        // The base dismiss action goes to the same save-and-leave handler as both back buttons.
        dismissAction +=  HandleBackToMainButtonPressed;
        backToMainButtonA.OnClick     += HandleBackToMainButtonPressed;
        backToMainButtonB.OnClick     += HandleBackToMainButtonPressed;
        replayButtonA.OnClick         += HandleReplayButtonPressed;
        replayButtonB.OnClick         += HandleReplayButtonPressed;

    }
   
    #region Handle Button Presses

      /// <summary>
      /// Removes every subscription made in Start, so a destroyed popup stops receiving button
      /// events.
      /// </summary>
      public virtual void OnDestroy()
      {
        seeUnlockedAssetsButton.OnClick -= HandleSeeUnlockedAssetsButtonPressed;
        dismissAction       -= HandleBackToMainButtonPressed;
        backToMainButtonA.OnClick     -= HandleBackToMainButtonPressed;
        backToMainButtonB.OnClick     -= HandleBackToMainButtonPressed;
        replayButtonA.OnClick         -= HandleReplayButtonPressed;
        replayButtonB.OnClick         -= HandleReplayButtonPressed;
        
      }

      private void HandleBackToMainButtonPressed()
      {
          // because "GameStateManager" was already set to "STOP", and the Save function requires it to be equal to "PLAY"
          GameplayController.Instance.player.inventory.Save();
          GameplayController.Instance.SaveMapState();
          GameDepsController.Instance.gameplayController.SetTimeScale(ActiveState.ON);
             
            // The route depends on the scene. In the builder scene it switches the build
            // controller to mapMode. Otherwise it returns to StarCade or Story when that was the
            // previous scene. With no scene controller it falls back to Home and logs an error.
            // Any other previous scene only dismisses.
            if (SceneController.Instance != null)
            {
                if (SceneController.CurrentScene == SceneName.GameBuilder)
                {
                 buildStateController.SwitchMode(mapMode);
                }
                else if (SceneController.PreviousScene == SceneName.StarCade)
                {
                  ClashCanvas.Instance.ClashToScene(SceneName.StarCade);   
                }
               else if (SceneController.PreviousScene == SceneName.Story)
               {
                  ClashCanvas.Instance.ClashToScene(SceneName.Story);    
               }
            
            }
            else
            {
             ClashCanvas.Instance.ClashToScene(SceneName.Home);  
             Debug.LogError("SceneController is null");    
            }
           
           
          Dismiss();
      }

      private void HandleSeeUnlockedAssetsButtonPressed()
      {
          // The next index is captured before the tween starts, and currentIndex only advances
          // once the outgoing panel's deactivate tween completes and the next panel has been
          // activated.
          int newIndex = currentIndex + 1;
          menuPanels[currentIndex].Deactivate(Direction.Down).OnComplete(() => 
          {
               menuPanels[newIndex].Activate(Direction.Down);
               currentIndex = newIndex;
               MakeItRain();
          });
      }

      private void HandleReplayButtonPressed()
      {
          // because "GameStateManager" was already set to "STOP", and the Save function requires it to be equal to "PLAY"
          GameplayController.Instance.player.inventory.Save();
          GameplayController.Instance.SaveMapState();
          // The restart is requested before the time scale is turned back on and the popup is
          // dismissed.
          GameDepsController.Instance.gameplayController.RestartCurrentGame();
          GameDepsController.Instance.gameplayController.SetTimeScale(ActiveState.ON);

          Dismiss();
      }

    #endregion
    
    #region State Transitions

      private void DecoBoard(Game game)
      {
          var theme = game.GetTheme();
          // The table is indexed by group and then slot, so the fixed indices below need at least
          // eight groups and five slots in group 3. Several boards share one project's deco, e.g.
          // A1 and G1 both show projects[3][2].
          Project[][] projects = theme.GetAutoSkinsForSide(game.side);
          
          Project            greenProjectA1      = projects[3][2];
          uiBoardGreenA1.Init(greenProjectA1.GetDeco());
          uiBoardGreenG1.Init(greenProjectA1.GetDeco());
          
          Project            greenProjectB1      = projects[3][3];
          uiBoardGreenB1.Init(greenProjectB1.GetDeco());
          uiBoardGreenH1.Init(greenProjectB1.GetDeco());
          
          Project            greenProjectC1      = projects[3][4];
          uiBoardGreenC1.Init(greenProjectC1.GetDeco());
          uiBoardGreenI1.Init(greenProjectC1.GetDeco());
          
          Project            greenProjectC2      = projects[3][1];
          uiBoardGreenC2.Init(greenProjectC2.GetDeco());
          
          Project            redProjectD1      = projects[0][3];
          uiBoardRedD1.Init(redProjectD1.GetDeco());
          uiBoardRedE1.Init(redProjectD1.GetDeco());
          uiBoardRedF1.Init(redProjectD1.GetDeco());
          
          Project            whiteProjectC3      = projects[7][1];
          uiBoardWhiteC3.Init(whiteProjectC3.GetDeco());
          
          Project            purpleProjectH2      = projects[6][1];
          uiBoardPurpleH2.Init(purpleProjectH2.GetDeco());
      }

      private void DisplayCoinAmount()
      {
        // Displayed as collected over total, e.g. 7/20.
        coinStats.text = GameplayController.Instance.GetCollectedCoinsAmount() + "/" + GameplayController.Instance.GetTotalCoinsAmount();
      }

      private void SetUnlockDetails(Game game)
      {
          // Locales not listed here keep the sprite and text already on the components, and that
          // text also feeds the Story heading below.
          if (game.locale == Locale.TatooineA)
          {
              levelPlanet.sprite = jabbasPalacePlanet;
              localeUnlocked.text = "Jabba's Palace";
          }
          else if (game.locale == Locale.TatooineB)
          {
              levelPlanet.sprite = mosEisleyPlanet;
              localeUnlocked.text = "Mos Eisley";
          }
          else if (game.locale == Locale.HothA)
          {
              levelPlanet.sprite = hothPlanet;
              localeUnlocked.text = "Hoth";
          }
          else if (game.locale == Locale.EndorA)
          {
              levelPlanet.sprite = endorPlanet;
              localeUnlocked.text = "Endor";
          }
          else if (game.locale == Locale.DeathStarA)
          {
              levelPlanet.sprite = deathStarPlanet;
              localeUnlocked.text = "Death Star";
          }
          
          // The heading uses the game title in the builder scene and on any other route, and the
          // locale name plus side only when arriving from Story.
          if (SceneController.CurrentScene == SceneName.GameBuilder)
          {
              levelAndSide.text = game.title + " Complete!";
          }
          else if (SceneController.PreviousScene == SceneName.Story)
          {
              // Heroes up to Chewie in the CharacterOption order count as light side; all later ones
              // count as dark side.
              if (game.heroChoice <= CharacterOption.Chewie)
              {
                  levelAndSide.text = localeUnlocked.text + ": Light Side Complete!";
              }
              else
              {
                  levelAndSide.text = localeUnlocked.text + ": Dark Side Complete!";
              }
          }
          else
          {
              levelAndSide.text = game.title + " Complete!";
          }
        
          // The coin sprite follows the same hero-based side split as the heading, whatever the
          // scene.
          if (game.heroChoice <= CharacterOption.Chewie)
          {
              coinImage.sprite = lightSideCoin;
          }
          else
          {
              coinImage.sprite = darkSideCoin;
          }
      }

      private void MakeItRain()
      {
          StartCoroutine(makeItRainCo());
      }

      private IEnumerator makeItRainCo()
      {
          animator.gameObject.SetActive(true);
          // Waits two seconds of real time, which time scale does not affect, so the animation
          // shows before the boards are decorated.
          yield return new WaitForSecondsRealtime(2);
        DecoBoard(GameDepsController.Instance.gameplayController.currentGame);

        // A hero whose enum value is above zero gets its own unlock animation, told which hero
        // through the character_option integer parameter.
        if (unlockedHero > 0)
        {
            GameObject heroUnlockedObject = Instantiate(heroUnlock, transform);
            var        anim               = heroUnlockedObject.GetComponent<Animator>();
            anim.SetInteger("character_option", (int)unlockedHero);
        }
      }

      private void HandleSound()
      {
          StartCoroutine(handleSoundCo());
      }

      private IEnumerator handleSoundCo()
      {
          // Stops every other sound, waits the intro clip's length in real time, then loops the
          // second source; here the intro source only supplies that wait length.
          SoundManager.Instance.StopAll(false);
          yield return new WaitForSecondsRealtime(endGameIntro.clip.length);
          endGameLoop.loop = true;
          endGameLoop.Play();
      }
      
    #endregion
}
