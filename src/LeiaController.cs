/*
 * Changes animation and melee handling when Start puts the character in Boushh mode. That mode is
 * on when the current game's locale is TatooineA or its title contains "boushh" in any letter
 * case. In that mode Start also creates the spear collision child and gives its collider provider
 * to the melee controller, and the grounded bool, double jump and melee end take mode-specific
 * paths.
 */
using UnityEngine;

public sealed class LeiaController : CharacterMovementController2D
{
    private bool _isBoushh = false;

    [SerializeField]
    private GameObject _collisionPrefab;

    private GameObject _collisionObject;

    [SerializeField]
    private MeleeController _meleeController;

    string _boushhString = "boushh";

    protected override void Start()
    {
        base.Start();

        _isBoushh = false;

        GameplayController gameplayController = GameplayController.Instance;
        if (gameplayController != null && gameplayController.currentGame != null)
        {
            GarvaRio.Locale gameLocale = gameplayController.currentGame.locale;
            _isBoushh = gameLocale == GarvaRio.Locale.TatooineA;

            string title = gameplayController.currentGame.title;
            if (title != null)
            {
                string lowercaseTitle = title.ToLower();
                // Either condition enables the mode; for example, a title of "The Boushh Job"
                // lowercases to contain "boushh".
                _isBoushh |= lowercaseTitle.Contains(_boushhString);
            }
        }

        if (_isBoushh)
        {
            // Done once in Start rather than in OnEnable.
            _collisionObject = Instantiate(_collisionPrefab, transform);
            _collisionObject.transform.localPosition = Vector3.zero;

            BoushhSpearAttackCollision collisionManager = _collisionObject.GetComponent<BoushhSpearAttackCollision>();
            _meleeController.SetLightsaberCollisionManager(collisionManager);
        }
    }

    public override void HandleShotFired()
    {
        _animator.SetFloat(isShootingID, 1);
        if (!_controller.isGrounded || _normalizedHorizontalSpeed == 0)
        {
            _animator.Play("Shoot");
        }
    }

    public override void SetShotShouldEnd()
    {
        _animator.SetFloat(isShootingID, 0);
    }

    public override void SetIsGrounded(bool isGrounded)
    {
        // The grounded bool is only set outside Boushh mode, and base.SetIsGrounded is not called
        // in either mode.
        if (!_isBoushh)
        {
            _animator.SetBool(isGroundedID, isGrounded);
        }

        float groundValue = isGrounded ? 1f : 0f;
        _animator.SetFloat(isGroundedFloatID, groundValue);
    }

    public override void HandleDoubleJumpPressed()
    {
        if (!_isBoushh)
        {
            base.HandleDoubleJumpPressed();
        }
        else
        {
            // In Boushh mode only the animator bool is set, skipping the base double-jump
            // handling.
            _animator.SetBool(doubleJumpPressedID, true);
        }
    }

    public override void HandleMeleePressed()
    {
        // The moving attack needs both horizontal input and ground contact; in the air the
        // stationary attack plays.
        if (_normalizedHorizontalSpeed != 0 && _controller.isGrounded)
        {
            _animator.Play("Moving Attack", 0, 0f);
        }
        else
        {
            _animator.Play("Stationary Attack", 0, 0f);
        }

        _animator.SetBool(doubleJumpPressedID, false); //cancel double jump
    }

    public override void HandleMeleeEnded()
    {
        if (!_isBoushh)
        {
            base.HandleMeleeEnded();
        }
        else
        {
            // In Boushh mode the melee and double-jump bools are cleared directly instead of
            // running the base handling.
            _animator.SetBool(meleeID, false);
            _animator.SetBool(doubleJumpPressedID, false);
        }
    }
}
