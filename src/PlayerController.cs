/*
 * Player component that caches its required sibling components in Awake and takes the shared
 * GameplayInput in Start, which Unity calls after Awake. It hands attack settings to its melee and
 * ranged controllers and converts its local position into a room and tile location.
 */
using GarvaRio;
using UnityEngine;

[RequireComponent(typeof(CharacterController2D), typeof(CharacterSwapController), typeof(Inventory))]
public class PlayerController : MonoBehaviour
{
    public enum AttackType : byte
    {
        None = 0,
        Melee = 1,
        Ranged = 2,
    }

    [HideInInspector]
    public Transform transform;

    public float zOffset = -0.1f;

    public GameplayInput gameplayInput;
    public MeleeController meleeController;
    public RangedController RangedController;

    [HideInInspector]
    public IInventory inventory { get; set; }
    public CharacterSwapController swapController { get; private set; }
    public CharacterController2D characterController { get; private set; }

    public bool isDead { get; set; }

    void Awake()
    {
        // The public transform field hides Component.transform and is filled only here, so it is
        // null before Awake.
        transform = gameObject.transform;
        swapController = GetComponent<CharacterSwapController>();
        characterController = GetComponent<CharacterController2D>();
        inventory = GetComponent<IInventory>();
    }    

	void Start ()
    {
        gameplayInput = GameplayInput.Instance;
    }

    public void SetupAttacks(AttackAttributes attributes)
    {
        meleeController.Init(attributes);
        RangedController.Init(attributes);
    }

    /// <summary>
    /// Each axis is divided by 13 to pick a room, clamped to 0..12, and the remainder is floored to
    /// a tile, also clamped to 0..12. Example: x = 30.5 gives room 2 and tile 4, while a negative x
    /// gives room 0 and tile 0.
    /// </summary>
    public WorldLocation GetWorldLocationFromTransformPosition()
    {
        Vector3 position = transform.localPosition;
        GridLocation roomLocation = new GridLocation(
            Mathf.Clamp(Mathf.FloorToInt(position.x / 13f), 0, 12),
            Mathf.Clamp(Mathf.FloorToInt(position.y / 13f), 0, 12));

        GridLocation tileLocation = new GridLocation(
            Mathf.Clamp(Mathf.FloorToInt(position.x - roomLocation.c * 13), 0, 12),
            Mathf.Clamp(Mathf.FloorToInt(position.y - roomLocation.r * 13), 0, 12));

        return new WorldLocation(roomLocation, tileLocation);
    }
}
