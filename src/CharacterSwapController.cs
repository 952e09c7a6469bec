/*
 * Swaps the player between characters by switching which CharacterMovementController2D on the
 * player object is enabled and which animator controller drives the sprite on its first child.
 * Awake collects the movement controllers in component order, and that order is treated as the
 * CharacterOption index throughout. InitializeMovementParameters runs whenever a sheet download
 * finishes. It copies per-character movement, water, other and camera attributes from the parsed
 * sheet onto those controllers and saves them. SwapCharacter resolves a variant from the character
 * and locale, lets title and locale rules substitute Droopy, Boushh or Anakin, then hands off the
 * active controller and pushes its attacks and camera settings.
 */
using UnityEngine;
using System;

/// <summary>
/// This divides the responsibilities in our player controller game object.
/// It should be mostly in charge of swapping between characters in our game object.
/// Both in animations and state transitions, as well as when to disable & enable
/// the missing character's controllers
/// </summary>
[RequireComponent(typeof(PlayerController))]
[RequireComponent(typeof(LukeController))]
[RequireComponent(typeof(LeiaController))]
[RequireComponent(typeof(HanController))]
[RequireComponent(typeof(ChewieController))]
[RequireComponent(typeof(VaderController))]
[RequireComponent(typeof(BobaController))]
[RequireComponent(typeof(GreedoController))]
[RequireComponent(typeof(EmperorController))]
[RequireComponent(typeof(Sound))]
public class CharacterSwapController : MonoBehaviour
{
    private PlayerController _player;

    [NonSerialized]
    [HideInInspector]
    public CharacterMovementController2D playerMovement;

    [Header("Animator Controllers")]
    [Header("Luke")]
    [SerializeField]
    RuntimeAnimatorController _tatooineLuke;
    [SerializeField]
    RuntimeAnimatorController _pilotLuke;
    [SerializeField]
    RuntimeAnimatorController _jediLuke;
    [Header("Leia")]
    [SerializeField]
    RuntimeAnimatorController _boushhLeia;
    [SerializeField]
    RuntimeAnimatorController _bunsLeia;
    [SerializeField]
    RuntimeAnimatorController _hothLeia;
    [SerializeField]
    RuntimeAnimatorController _endorLeia;
    [Header("Han")]
    [SerializeField]
    RuntimeAnimatorController _vestHan;
    [SerializeField]
    RuntimeAnimatorController _hothHan;
    [SerializeField]
    RuntimeAnimatorController _stormtrooperHan;
    [Header("Chewie")]
    [SerializeField]
    RuntimeAnimatorController _chewie;
    [Header("Vader")]
    [SerializeField]
    RuntimeAnimatorController _vader;
    [SerializeField]
    RuntimeAnimatorController _anakin;
    [SerializeField]
    AnakinController _anakinSkywalker;
    [Header("Boba")]
    [SerializeField]
    RuntimeAnimatorController _boba;
    [Header("Greedo")]
    [SerializeField]
    RuntimeAnimatorController _greedo;
    [Header("Emperor")]
    [SerializeField]
    RuntimeAnimatorController _emperor;
    [Header("McCool")]
    [SerializeField]
    RuntimeAnimatorController _droopy;
    [SerializeField]
    DroopyController _droopyMcCool;

    private string _droopString = "droop";
    private string _boushhString = "boushh";
    private string _anakinString = "anakin";
    [HideInInspector]
    public CharacterMovementController2D[] characterControllers;

    private Animator _animator;

    /// <summary>
    /// Set by SwapCharacter's lookup and overwritten by SetAnimatorController, so after a Boushh
    /// swap it reads BoushhLeia, while the Droopy and Anakin cases leave the looked-up value.
    /// </summary>
    public GarvaRio.CharacterVariant currentVariant { get; private set; }
    [NonSerialized]
    public GarvaRio.CharacterOption currentCharacter;

    private void Awake()
    {
        _player = GetComponent<PlayerController>();
        // The animator lives on the first child, so child order under this object matters.
        _animator = transform.GetChild(0).GetComponent<Animator>();
        // Component order defines the indexing: controller i serves the character whose
        // CharacterOption value is i, and index 0 is the active one at start.
        characterControllers = _player.GetComponents<CharacterMovementController2D>();
        playerMovement = characterControllers[0];

        AssetManager.Instance.SetCharacterMovementParams(this);
    }

    private void Start()
    {
        // Re-runs the load each time a sheet download finishes; the handler is removed in
        // OnDestroy so nothing calls back into a destroyed object.
        GoogleSheetsConnector.Instance.OnSheetDownloaded += InitializeMovementParameters;
    }

    private void OnDestroy()
    {
        GoogleSheetsConnector.Instance.OnSheetDownloaded -= InitializeMovementParameters;
    }

    public void InitializeMovementParameters()
    {
        // Load movement and attack params from the gameconfig
        var csv = GoogleSheetsConnector.Instance.downloadedSheet ?? Resources.Load<TextAsset>("character-sheet").text;
        // The sheet text is the downloaded copy when present, otherwise the bundled
        // character-sheet asset, and parsing yields per-character arrays indexed like
        // characterControllers.
        var load = GoogleSheetsConnector.Instance.LoadFromSavedSheet(csv);

        var numChars = GarvaRio.CharacterUtilities.NumCharacters;

        var configs = new AllCharacterAttributes();
        // Sized to NumCharacters, while the loops below run to each loaded array's length, so the
        // loaded arrays must not be longer than this or than characterControllers; shorter ones
        // leave later config entries null and those controllers unchanged.
        configs.movement = new MovementConfig[numChars];
        configs.waterMovement = new WaterMovementConfig[numChars];

        // We should have 9 movement records loaded
        for (int i = 0; i < load.movementAttributes.Length; i++)
        {
            // The chained assignment puts the same record both on the controller and in the config
            // to be saved.
            configs.movement[i] = characterControllers[i].movement = load.movementAttributes[i];
            configs.waterMovement[i] = characterControllers[i].waterMovement = load.waterMovementAttributes[i];
        }

        //load other character attributes into the players
        for (int i = 0; i < load.otherCharacterAttributes.Length; i++)
        {
            characterControllers[i].attributes = load.otherCharacterAttributes[i];
        }

        // Load camera attributes into the players
        for (int i = 0; i < load.cameraAttributes.Length; i++)
        {
            characterControllers[i].cameraAttributes = load.cameraAttributes[i];
        }

        // Reset the movement PostLoad
        playerMovement.Reset();
        // Saved after the controllers are updated, so the file matches the values now in use.
        configs.Save(Application.persistentDataPath);
    }

    /// <summary>
    /// Order matters: the animator is set from the lookup first so CheckForSpecialCase can override
    /// it, and the controller is replaced by ref before the handoff below.
    /// </summary>
    public void SwapCharacter(GarvaRio.CharacterOption newCharacter, GarvaRio.Locale locale)
    {
        currentCharacter = newCharacter;

        var newCharacterMovement = characterControllers[(int)newCharacter];

        // VariantLookup is indexed by the character's integer value, then keyed by locale.
        currentVariant = GarvaRio.CharacterUtilities.VariantLookup[(int)newCharacter][locale];

        SetAnimatorController(currentVariant);

        CheckForSpecialCase(ref newCharacterMovement, locale);

        // The old controller is disabled before the reference moves, so only the new one is left
        // enabled; Reset runs before enabling so it starts from a clean state.
        playerMovement.enabled = false;
        playerMovement = newCharacterMovement;
        playerMovement.Reset();
        playerMovement.enabled = true;

        playerMovement.InitAnimationControllerParameters();

        // Attacks come from the controller actually chosen, including the Melee type forced for
        // Boushh.
        _player.SetupAttacks(playerMovement.attackAttributes);
        // Called after the swap so ray spacing is recomputed for the new character.
        _player.characterController.recalculateDistanceBetweenRays();

        GameplayController.Instance.cameraController.SetCameraAttributes(playerMovement.cameraAttributes);
    }

    private void CheckForSpecialCase(ref CharacterMovementController2D movementController, GarvaRio.Locale locale)
    {
        bool isDroopy = false;
        bool isBoushh = false;
        bool isAnakin = false;

        var manager = GameplayController.Instance;
        // Without a current game title all three title flags stay false, and only the Leia locale
        // rule below can apply.
        if (manager != null && manager.currentGame != null && manager.currentGame.title != null)
        {
            // Lowercasing makes the match case-insensitive: a title such as "Droopy Dance" becomes
            // "droopy dance", which contains "droop".
            var title = manager.currentGame.title.ToLower();
            isDroopy = title.Contains(_droopString);
            isBoushh = title.Contains(_boushhString);

            // Anakin only replaces Vader, while the Droopy and Boushh title checks apply to
            // whichever character is being swapped in.
            isAnakin = (this.currentCharacter == GarvaRio.CharacterOption.Vader &&
                title.Contains(_anakinString));
        }

        // Hack - Handling this special case here because we will need to manually swap the character
        // because the playlist doesn't include Boushh yet.
        // Additionally this is hella hardcoded but don't worry, boushh will probably be legacy soon.
        isBoushh |= currentCharacter == GarvaRio.CharacterOption.Leia && locale == GarvaRio.Locale.TatooineA;
        // The else-if chain sets precedence: Droopy beats Boushh, which beats Anakin, so at most
        // one override is applied.
        if (isDroopy)
        {
            _animator.runtimeAnimatorController = _droopy;
            movementController = _droopyMcCool;
        }
        else if (isBoushh) // Play boushh and use the boushh controller for movement
        {
            // Index 1 is used for Boushh regardless of which character was requested, and Melee is
            // written into that controller's own attack attributes.
            movementController = characterControllers[1];
            movementController.attackAttributes.type = AttackAttributes.AttackType.Melee;
            // Going through SetAnimatorController also sets currentVariant to BoushhLeia.
            SetAnimatorController(GarvaRio.CharacterVariant.BoushhLeia);
        }
        else if (isAnakin) // Play anakin and use anakin's controller for movement
        {
            // Droopy and Anakin assign the animator directly, so currentVariant keeps the
            // looked-up value.
            _animator.runtimeAnimatorController = _anakin;
            movementController = _anakinSkywalker;
        }
    }

    /// <summary>
    /// Records the variant even when no case matches; an unmatched variant logs an error and leaves
    /// the previous animator controller in place.
    /// </summary>
    private void SetAnimatorController(GarvaRio.CharacterVariant variant)
    {
        currentVariant = variant;
        switch (variant)
        {
            // Luke
            case GarvaRio.CharacterVariant.TatooineLuke:
                _animator.runtimeAnimatorController = _tatooineLuke;
                break;
            case GarvaRio.CharacterVariant.PilotLuke:
                _animator.runtimeAnimatorController = _pilotLuke;
                break;
            case GarvaRio.CharacterVariant.JediLuke:
                _animator.runtimeAnimatorController = _jediLuke;
                break;
            // Leia
            case GarvaRio.CharacterVariant.BoushhLeia:
                _animator.runtimeAnimatorController = _boushhLeia;
                break;
            case GarvaRio.CharacterVariant.BunsLeia:
                _animator.runtimeAnimatorController = _bunsLeia;
                break;
            case GarvaRio.CharacterVariant.HothLeia:
                _animator.runtimeAnimatorController = _hothLeia;
                break;
            case GarvaRio.CharacterVariant.EndorLeia:
                _animator.runtimeAnimatorController = _endorLeia;
                break;
            // Han
            case GarvaRio.CharacterVariant.VestHan:
                _animator.runtimeAnimatorController = _vestHan;
                break;
            case GarvaRio.CharacterVariant.HothHan:
                _animator.runtimeAnimatorController = _hothHan;
                break;
            case GarvaRio.CharacterVariant.StormtrooperHan:
                _animator.runtimeAnimatorController = _stormtrooperHan;
                break;
            // Chewie
            case GarvaRio.CharacterVariant.Chewie:
                _animator.runtimeAnimatorController = _chewie;
                break;
            // Vader
            case GarvaRio.CharacterVariant.Vader:
                _animator.runtimeAnimatorController = _vader;
                break;
            // Boba
            case GarvaRio.CharacterVariant.Boba:
                _animator.runtimeAnimatorController = _boba;
                break;
            // Greedo
            case GarvaRio.CharacterVariant.Greedo:
                _animator.runtimeAnimatorController = _greedo;
                break;
            // Emperor
            case GarvaRio.CharacterVariant.Emperor:
                _animator.runtimeAnimatorController = _emperor;
                break;
            default:
                Debug.LogError("No animator controller for character variant: " + variant);
                break;
        }
    }
}
