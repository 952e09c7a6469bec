/*
 * Drives the planet carousel on both the story screen and the game-builder screen. It greys out
 * locked planets, keeps the title and hero panels in step with the item nearest the carousel
 * centre, and starts the chosen story mission. Start picks the mode from the scene name and,
 * outside the builder, wires the play buttons and restores the last planet. It then polls
 * EstablishLevelText every quarter second.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GarvaRio;
using UnityEngine.SceneManagement;
using GameBuilder;

public class PlanetScrollController : MonoBehaviour {

    /// <summary>
    /// Raised from the polling in EstablishLevelText, only when the centred item's level name
    /// differs from the shown level title.
    /// </summary>
    public delegate void SelectionChanged(PlanetScrollItem selected);
    public event SelectionChanged onScrollSelectionChanged;

    private CarouselScroller _carousel;
    public UIButton playLightSideButton;
    public UIButton playDarkSideButton;
    public Image lightInactiveOverlay;
    public Image darkInactiveOverlay;
    [HideInInspector] public PlanetScrollItem activePlanet;
    [HideInInspector] public RectTransform planetTitleRect;
    [HideInInspector] public float planetTitleYPos;
    public TextMeshProUGUI planetTitle;
    public TextMeshProUGUI levelTitle;
    public TextMeshProUGUI lSHeroText;
    public TextMeshProUGUI dSHeroText;
    public TextMeshProUGUI lSHeroTextAlt;
    public TextMeshProUGUI dSHeroTextAlt;
    public TextMeshProUGUI lSCompletionText;
    public TextMeshProUGUI dSCompletionText;
    public Game game;
    public HeroThumbnail lightSideHeroThumb;
    public HeroThumbnail darkSideHeroThumb;

    private bool isForGameBuilder;
    public ThemeChoice queuedThemeButton;
    public IUnlocks unlocks;

    private Color _lockedColor = new Color(0.35f, 0.35f, 0.35f);

    private void Awake(){
        _carousel = GetComponent<CarouselScroller>();
        // The carousel is initialised here, before Start, because SetUnlocks and
        // EstablishLevelText read its item list.
        _carousel.Init();
        planetTitleRect = planetTitle.GetComponent<RectTransform>();
        planetTitleYPos = planetTitleRect.anchoredPosition.y;
    }

    private void Start(){
        SetUnlocks(unlocks);
        DetermineScene();
        if (!isForGameBuilder){
            playLightSideButton.OnClick += HandlePlayLightButtonPressed;
            playDarkSideButton.OnClick += HandlePlayDarkButtonPressed;
            EstablishPlanetOrder();
        }
        EstablishLevelText();
        // The direct call fills the texts at once, then the method runs by name after 0.1 s and
        // every 0.25 s after that, so renaming it breaks this string.
        InvokeRepeating("EstablishLevelText", 0.1f, 0.25f);
    }

    private void OnDestroy(){
        if (!isForGameBuilder){
            playLightSideButton.OnClick -= HandlePlayLightButtonPressed;
            playDarkSideButton.OnClick -= HandlePlayDarkButtonPressed;
        }
    }

	/// <summary>
	/// Both branches walk every Locale value: storyMode tests AreMissionsUnlocked, otherwise
	/// IsUnlocked is used. Null unlocks leave the carousel untouched. Only the locked case changes
	/// colours, so an earlier grey tint is not undone.
	/// </summary>
	public void SetUnlocks(IUnlocks unlocks, bool storyMode = false) {
        this.unlocks = unlocks;
        if (unlocks != null) {
            if (storyMode) {
                var locales = System.Enum.GetValues(typeof(Locale)) as Locale[];
                foreach (var locale in locales) {
                    EnablePlanet(locale, unlocks.AreMissionsUnlocked(locale));
                }
            }
            else {
                var locales = System.Enum.GetValues(typeof(Locale)) as Locale[];
                foreach (var locale in locales) {
                    EnablePlanet(locale, unlocks.IsUnlocked(locale));
                }
            }
        }
    }
    private void EnablePlanet(Locale locale, bool enablePlanet) {
        // Takes the first carousel item with this locale, and a locale with no item only logs a
        // warning.
        var planet = _carousel.bttn.Find(x => (x as PlanetScrollItem).locale == locale);
        if (planet != null) {
            if (!enablePlanet) {
                var images = planet.GetComponentsInChildren<Image>();
                foreach (var image in images) {
                    image.color = _lockedColor;
                }
            }
        }
        else {
            Debug.LogWarning("Locale " + locale.ToString() + " is not a selection in the carousel");
        }
    }

    private void HandlePlayLightButtonPressed(){
        // The sibling index saved here is what EstablishPlanetOrder scrolls back to on the next
        // visit.
        PrefsManager.Instance.lastPlanetPlayed = activePlanet.transform.GetSiblingIndex();
        StartGame(AssetManager.StoryGameLookup[AssetManager.GetMission(activePlanet.locale, activePlanet.lightSideHero)]);
    }

    private void HandlePlayDarkButtonPressed(){
        PrefsManager.Instance.lastPlanetPlayed = activePlanet.transform.GetSiblingIndex();
        StartGame(AssetManager.StoryGameLookup[AssetManager.GetMission(activePlanet.locale, activePlanet.darkSideHero)]);
    }

    private void StartGame(Game game){
        // The checkpoint is looked up under the game's hash code, the same key used for the
        // inventory below. The game goes to PersistController before the scene switch, so GetGame
        // can supply it later.
        GameplayController.Instance.lastCheckpoint = PrefsManager.GetGameCheckpoint(game.GetHashCode());
        PersistController.Instance.SetGame(game);
        CustomAnalytics.ReportStoryGameStarted(game);
        ClashCanvas.Instance.ClashToScene(SceneName.Gameplay);
    }

    private void EstablishLevelText(){
        activePlanet = _carousel.GetItemClosestToCenter(_carousel.bttn) as PlanetScrollItem;
        if (!isForGameBuilder){
            var percentages = GetPlanetPercentComplete(activePlanet);
            // The cast truncates, so 66.9 shows as 66% Complete.
            lSCompletionText.text = (int)percentages[0] + "% Complete";
            dSCompletionText.text = (int)percentages[1] + "% Complete";
            lightSideHeroThumb.DisplayHeroAvatar(activePlanet.lightSideHero, activePlanet.locale);
            darkSideHeroThumb.DisplayHeroAvatar(activePlanet.darkSideHero, activePlanet.locale);
            lSHeroText.text = activePlanet.lSHeroName;
            if (lSHeroTextAlt != null){
                lSHeroTextAlt.text = activePlanet.lSHeroName;
            }
            dSHeroText.text = activePlanet.dSHeroName;
            if (dSHeroTextAlt != null){
                dSHeroTextAlt.text = activePlanet.dSHeroName;
            }
        }
        // Comparing with the shown title makes this block run once per selection change, even
        // though the method is polled.
        if (activePlanet.levelName != levelTitle.text){
            if (onScrollSelectionChanged != null) {
                onScrollSelectionChanged(activePlanet);
            }
            planetTitleRect.anchoredPosition = new Vector2(activePlanet.planetTitleOffsetX, planetTitleYPos);
            this.planetTitle.text = activePlanet.planetName;
            this.levelTitle.text = activePlanet.levelName;
            if (isForGameBuilder){
                queuedThemeButton.choice = activePlanet.locale;
            }
        }
    }

    private float[] GetPlanetPercentComplete(PlanetScrollItem activePlanet){
        var lightMission = AssetManager.GetMission(activePlanet.locale, activePlanet.lightSideHero);
        var darkMission = AssetManager.GetMission(activePlanet.locale, activePlanet.darkSideHero);
        var lightPercent = GetMissionPercentComplete(lightMission);
        var darkPercent = GetMissionPercentComplete(darkMission);
        return new float[] {lightPercent, darkPercent};
    }

    private float GetMissionPercentComplete(Mission mission){
        float percent = 0;
        // No story game for the mission, or no saved inventory, leaves the result at 0.
        Game game = AssetManager.GetStoryGame(mission);
        if (game != null){
            InventoryModel inventory = PrefsManager.GetGameInventory(game.GetHashCode());
            int yellowBlockTotal = game.TotalBlocksByColor(BlockColor.Yellow);
            if (inventory != null){
                // Coins are measured against yellow blocks, so 3 coins of 12 yellow blocks gives
                // 25. With no yellow blocks the float division yields infinity or NaN rather than
                // throwing.
                percent = ((float)inventory.Coins / yellowBlockTotal) * 100f;
            }
        }
        return percent;
    }

    private void DetermineScene(){
        // Any active scene whose name contains uild counts as the game builder, and the match is
        // case-sensitive.
        if (SceneManager.GetActiveScene().name.Contains("uild")){
            this.isForGameBuilder = true;
        }
        else{
            this.isForGameBuilder = false;
        }
    }

    private void EstablishPlanetOrder(){
        _carousel.GoToButton(PrefsManager.Instance.lastPlanetPlayed);
    }

}
