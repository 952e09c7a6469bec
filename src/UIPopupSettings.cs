/*
 * Settings popup built on UIPopupMenu. It marks itself as having its own background before the
 * base setup runs. Start wires the credits and mission-reset buttons, loads the slider positions
 * from SoundManager, and hides the NavButton while in the Home scene; Dismiss or OnDestroy shows
 * it again. Slider moves go to SoundManager and PrefsManager, and confirming a reset clears the
 * stored state of every story game.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GarvaRio;
using TMPro;

// This is the script that controls the Settings Popup UI in the Home Scene.

public class UIPopupSettings : UIPopupMenu {

  // UI Elements
  public Slider musicSlider;
  public Slider sfxSlider;
  public UIButton creditsButton;
  public HelpButton resetMissionsButton;
  public UIButton yesResetMissions;
  public UIButton noResetMissions;

  private Tweener _musicTween;
  private Tweener _sfxTween;

  public TextMeshProUGUI uiTextVersion;

  void Awake()
  {
    // Awake runs before Start, so the flag is already set when base SetUp decides not to attach
    // the shared PopupBackground.
    hasOwnBackground = true;
  }

  protected override void Start()
  {
    base.Start();
    creditsButton.OnClick += handleCreditsButtonPressed;
    // The reset button toggles its bubble, "no" only closes it, and "yes" resets the missions and
    // then closes it.
    resetMissionsButton.OnClick += resetMissionsButton.ToggleBubble;
    yesResetMissions.OnClick += handleResetMissionsButtonPressed;
    noResetMissions.OnClick += resetMissionsButton.CloseBubble;
    // The sliders are filled before their listeners are added, so setting these values does not
    // call the Adjust methods and write them back.
    DisplayUserSettings();
    musicSlider.onValueChanged.AddListener(AdjustMusicVolume);
    sfxSlider.onValueChanged.AddListener(AdjustSFXVolume);

    // Disable NavButton
    if(SceneController.CurrentScene == SceneName.Home)
    {
      // Hidden only in the Home scene; Dismiss (or OnDestroy) restores it under the same condition.
      NavButton.Instance.transform.localScale = Vector3.zero;
    }

    uiTextVersion.SetText(PersistController.Instance.versionNumber);
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    creditsButton.OnClick -= handleCreditsButtonPressed;
    resetMissionsButton.OnClick -= resetMissionsButton.ToggleBubble;
    yesResetMissions.OnClick -= handleResetMissionsButtonPressed;
    noResetMissions.OnClick -= resetMissionsButton.CloseBubble;

    // Escape destroys the popup without Dismiss, so the NavButton comes back here too, as in UIPopupHelp.
    if(SceneController.CurrentScene == SceneName.Home)
      NavButton.Instance.transform.localScale = Vector3.one;
  }

  public override void Dismiss()
  {
    // Enable NavButton
    if(SceneController.CurrentScene == SceneName.Home)
    {
      NavButton.Instance.transform.localScale = Vector3.one;
    }

    base.Dismiss();
  }
  void handleCreditsButtonPressed()
  {
    // This needs at least two entries in menuPanels, in the order GetMenuPanels found them in the
    // hierarchy: index 0 is hidden, then index 1 is shown.
    menuPanels[0].Deactivate(Direction.Up).OnComplete(() => menuPanels[1].Activate(Direction.Up));
  }

  void handleResetMissionsButtonPressed()
  {
    CustomAnalytics.SendSimpleEvent(CustomAnalytics.Event.StoryProgressReset);
    foreach(Game game in AssetManager.StoryGames)
    {
      GarvaRio.PrefsManager.Instance.ResetGame(game.id);
    }

    resetMissionsButton.CloseBubble();
  }

  void AdjustMusicVolume(float val)
  {
    SoundManager.Instance.musicVolume = val;
    SoundManager.Instance.updateVolumes();
    // The live SoundManager value changes the sound at once, and the same value is also stored in
    // PrefsManager.
    GarvaRio.PrefsManager.Instance.musicVolume = val;
  }

  void AdjustSFXVolume(float val)
  {
    SoundManager.Instance.sfxVolume = val;
    SoundManager.Instance.updateVolumes();
    GarvaRio.PrefsManager.Instance.sfxVolume = val;
  }

  void DisplayUserSettings()
  {
    musicSlider.value = SoundManager.Instance.musicVolume;
    sfxSlider.value = SoundManager.Instance.sfxVolume;
  }
}
