/*
 * Sets up the story mission-select screen: it marks the current scene, loads saved unlocks, and
 * greys out planets whose missions are locked. As the carousel selection changes,
 * onSelectionChanged maps the item's flags to a locale. AreMissionsUnlocked then decides whether
 * both info groups are enabled and whether the unlock prompt is shown.
 */
using GarvaRio;
using UnityEngine;

public class StoryModeController : MonoBehaviour {

    public Camera uiCamera;
    public PlanetScrollController planetScroller;
    public MissionInfoGroup darkSideInfoGroup;
    public MissionInfoGroup lightSideInfoGroup;

    public PlanetInfo unlockPlanetInfo;

    private IUnlocks _unlocks;

    private void Awake() {
        SceneController.CurrentScene = SceneName.Story;
        OverlayController.Instance.SetUICamera(uiCamera);
    }

    private void Start() {
        ClashCanvas.Instance.TryOpen();
        SoundManager.Instance.PlayStorySelectMusic();
        _unlocks = new Unlocks();
        _unlocks.Load(PrefsManager.Instance.unlocks);
        planetScroller.SetUnlocks(_unlocks, true);
        darkSideInfoGroup.EnableInfoGroup(true);
        lightSideInfoGroup.EnableInfoGroup(true);

        // Subscribing last means _unlocks is already loaded when the first selection change
        // arrives.
        planetScroller.onScrollSelectionChanged += onSelectionChanged;
    }

    private void OnDestroy() {
        planetScroller.onScrollSelectionChanged -= onSelectionChanged;
    }

    public void onSelectionChanged(PlanetScrollItem activePlanet) {
        // The flags are tested in a different order than in PlanetScrollItem, so an item with
        // several flags ticked can map to another locale here. An item with none stays at
        // Locale.None.
        var locale = Locale.None;
        if (activePlanet.isDeathStarHangar || activePlanet.isDetentionBlock) {
            locale = Locale.DeathStarA;
        }
        else if (activePlanet.isBrightTreeVillage || activePlanet.isEndorForest) {
            locale = Locale.EndorA;
        }
        else if (activePlanet.isMosEisley) {
            locale = Locale.TatooineB;
        }
        else if (activePlanet.isJabbasPalace) {
            locale = Locale.TatooineA;
        }
        else if (activePlanet.isEchoBase) {
            locale = Locale.HothA;
        }

        var unlocked = _unlocks.AreMissionsUnlocked(locale);

        darkSideInfoGroup.EnableInfoGroup(unlocked);
        lightSideInfoGroup.EnableInfoGroup(unlocked);

        if (unlocked) {
            unlockPlanetInfo.Hide();
        }
        else {
            unlockPlanetInfo.Show();
        }
    }
}
