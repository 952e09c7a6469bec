/*
 * Describes one planet in the carousel: display texts, title offset, and the locale plus
 * light-side and dark-side heroes whose missions it plays. Awake derives the locale and heroes
 * from the location flags, overwriting inspector values, and a click scrolls the parent carousel
 * to this item.
 */
using UnityEngine;

public class PlanetScrollItem : CarouselScrollItem {
    public string planetName;
    public string levelName;
    public float planetTitleOffsetX;
    public string lSHeroName;
    public string dSHeroName;
    public GarvaRio.Locale locale;
    public GarvaRio.CharacterOption lightSideHero;
    public GarvaRio.CharacterOption darkSideHero;

    public bool isMosEisley;
    public bool isDetentionBlock;
    public bool isEchoBase;
    public bool isJabbasPalace;
    public bool isEndorForest;
    public bool isBrightTreeVillage;
    public bool isDeathStarHangar;

    public bool shouldHideLightForAlpha;
    public bool shouldHideDarkForAlpha;

    [HideInInspector] public UIButton uiButton;
    private CarouselScroller carouselScroller;
    private int _siblingIndex;

    /// <summary>
    /// The parent carousel and the sibling index are cached before base.Awake runs. The index is
    /// the one at wake time, so reordering the children later leaves clicks aimed at the old slot.
    /// </summary>
    public override void Awake() {
        carouselScroller = GetComponentInParent<CarouselScroller>();
        uiButton = GetComponent<UIButton>();
        _siblingIndex = transform.GetSiblingIndex();
        base.Awake();
        EstablishLightAndDarkSideGames();
    }

    private void Start() {
        uiButton.OnClick += HandleClick;
    }

    private void HandleClick() {
        carouselScroller.GoToButton(_siblingIndex);
    }

    /// <summary>
    /// The flags are checked in a fixed order and the first true one wins. As in StoryModeController,
    /// isDetentionBlock plays the Death Star's missions and isEndorForest Endor's.
    /// </summary>
    public void EstablishLightAndDarkSideGames(){
        // For example, an item with both isEchoBase and isEndorForest ticked becomes HothA with
        // Luke and Vader, because Echo Base is tested first.
        if (isMosEisley){
            locale = GarvaRio.Locale.TatooineB;
            lightSideHero = GarvaRio.CharacterOption.Han;
            darkSideHero = GarvaRio.CharacterOption.Greedo;
        }
        else if (isEchoBase){
            locale = GarvaRio.Locale.HothA;
            lightSideHero = GarvaRio.CharacterOption.Luke;
            darkSideHero = GarvaRio.CharacterOption.Vader;
        }
        else if (isJabbasPalace){
            locale = GarvaRio.Locale.TatooineA;
            lightSideHero = GarvaRio.CharacterOption.Leia;
            darkSideHero = GarvaRio.CharacterOption.Boba;
        }
        else if (isBrightTreeVillage || isEndorForest) {
            locale = GarvaRio.Locale.EndorA;
            lightSideHero = GarvaRio.CharacterOption.Chewie;
            darkSideHero = GarvaRio.CharacterOption.Vader;
        }
        else if (isDeathStarHangar || isDetentionBlock) {
            locale = GarvaRio.Locale.DeathStarA;
            lightSideHero = GarvaRio.CharacterOption.Leia;
            darkSideHero = GarvaRio.CharacterOption.Emperor;
        }
        else {
            // With no flag set, only the error is logged, and the locale and heroes keep whatever
            // they already held.
            Debug.LogError("No planet checkbox selected for this planet: " + this.gameObject.name);
        }
    }
}
