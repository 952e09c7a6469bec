/*
 * Turns attack input into melee attacks and applies their hits. Init binds the current movement
 * controller and enables this component only for melee attack attributes. Update forwards presses
 * and releases to the movement controller. BeginHit and EndHit gate further presses, and TryHit
 * probes the collider that the collider provider returns for a frame id. Init and
 * SetLightsaberCollisionManager must both run before input or hits are processed, because Update
 * and TryHit read the fields they set.
 */
using UnityEngine;

public sealed class MeleeController : MonoBehaviour
{
    [SerializeField]
    private GameObject _meleeIndicatorPrefab;

    [HideInInspector]
    public Transform transform;

    private CharacterMovementController2D _movementController;
    private PlayerController _player;

    private GameplayInput _gameplayInput;

    private bool _playMeleeSound1;

    private bool _canAttack;
    #region MeleeAttack
    [SerializeField]
    private ContactFilter2D _lightsaberContactFilter;

    private IProvideMeleeColliders _colliderManager;

    private Collider2D[] _collisionResults = new Collider2D[8];
    #endregion

    private void Awake()
    {
        transform = gameObject.transform;
        _player = GetComponent<PlayerController>();
    }

    public void Init(AttackAttributes attributes)
    {
        _movementController = _player.swapController.playerMovement;

        //if melee attack info is used for the target attribute type, it is a melee attack
        enabled = attributes.type == AttackAttributes.AttackType.Melee;

        if (_gameplayInput == null)
        {
            _gameplayInput = GameplayInput.Instance;
        }

        _canAttack = true;
    }

    #region MeleeAttack
    public void SetLightsaberCollisionManager(IProvideMeleeColliders colliderManager)
    {
        _colliderManager = colliderManager;
    }

    private void Update()
    {
        // One press starts an attack, then further presses are ignored until EnableAttack or
        // EndHit re-arms.
        if (_canAttack && _gameplayInput.AttackPressedThisFrame)
        {
            _canAttack = false;
            _movementController.HandleMeleePressed();
        }

        if (_gameplayInput.AttackReleasedThisFrame)
        {
            _movementController.HandleMeleeReleased();
        }
    }

    public void PlayMeleeSound1()
    {
        CharacterSoundGroup soundInfo = _movementController.soundInfo;
        SoundManager.Instance.PlaySound(soundInfo.meleeAttack1, soundInfo.mixChannel);
    }

    public void PlayMeleeSound2()
    {
        CharacterSoundGroup soundInfo = _movementController.soundInfo;
        SoundManager.Instance.PlaySound(soundInfo.meleeAttack2, soundInfo.mixChannel);
    }

    public void PlayAlternatingMeleeSound()
    {
        if (_playMeleeSound1)
        {
            PlayMeleeSound1();
        }
        else
        {
            PlayMeleeSound2();
        }

        // The flag starts false, so the first call plays the second sound.
        _playMeleeSound1 = !_playMeleeSound1;
    }

    public void PlayRandomMeleeSound()
    {
        // Roughly an even chance of each sound.
        if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
        {
            PlayMeleeSound1();
        }
        else
        {
            PlayMeleeSound2();
        }
    }

    public void TryHit(int colliderID)
    {
        Collider2D targetCollider = _colliderManager.GetColliderForFrameID(colliderID);
        if (targetCollider == null)
        {
            return;
        }

        // The collider is enabled only for the query and disabled again, so it stays inactive
        // between hits.
        targetCollider.enabled = true;
        int collisionCount = targetCollider.OverlapCollider(_lightsaberContactFilter, _collisionResults);
        targetCollider.enabled = false;

        for (int i = 0; i < collisionCount; i++)
        {
            // The damage target is looked up on the collider's own object, not its rigidbody.
            ITakeDamage target = _collisionResults[i].GetComponent<ITakeDamage>();
            if (target != null)
            {
                target.HandleHit(_movementController.attributes.damage);
            }
        }
    }

    /// <summary>
    /// Attacks stay blocked from the start of a hit until EndHit re-enables them.
    /// </summary>
    public void BeginHit()
    {
        _movementController.HandleMeleeStarted();
        DisableAttack();
    }

    public void EndHit()
    {
        _movementController.HandleMeleeEnded();
        EnableAttack();
    }

    public void DisableAttack()
    {
        _canAttack = false;
    }

    public void EnableAttack()
    {
        _canAttack = true;
    }
    #endregion
}
