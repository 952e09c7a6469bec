/*
 * Variant controller whose shooting freezes grounded horizontal movement until HandleShotEnded.
 * Each shot plays the Shoot state and sometimes a random roar clip, and the grounded state is
 * mirrored into a float animator parameter.
 */
using UnityEngine;
using DG.Tweening;

public sealed class ChewieController : CharacterMovementController2D
{
    private int _numShots = 0;
    private bool _shouldBlockGroundedMovement = false;
    /// <summary>
    /// Every 25th shot gets a 50% roar chance; a failed roll keeps counting, so the next chance
    /// comes at shot 50.
    /// </summary>
    private const int ChewieShotsBeforeRoar = 25;
    private const float RoarChanceOnNthShot = 0.5f;
    private string _soundFileRoot;

    public ChewieController()
    {
        _soundFileRoot = "Characters/Chewie/ChewieYell";
    }

    public override void HandleShotFired()
    {
        // Drives isShootingID as a bool rather than the base class's float; SetShotShouldEnd
        // clears it.
        _animator.SetBool(isShootingID, true);
        _animator.Play("Shoot");
        TryRandomRoar();
        _shouldBlockGroundedMovement = true;
    }

    public override void HandleShotEnded()
    {
        _shouldBlockGroundedMovement = false;
    }

    public override void SetShotShouldEnd()
    {
        _animator.SetBool(isShootingID, false);
    }

    public override void SetIsGrounded(bool isGrounded)
    {
        base.SetIsGrounded(isGrounded);
        var groundedFloat = isGrounded ? 1.0f : 0.0f;
        _animator.SetFloat(isGroundedFloatID, groundedFloat);
    }

    void TryRandomRoar()
    {
        _numShots++;
        if (_numShots % ChewieShotsBeforeRoar == 0)
        {
            if (RoarChanceOnNthShot >= UnityEngine.Random.Range(0.0f, 1.0f))
            {
                _numShots = 0;
                // The integer Range excludes its upper bound, so the clip suffix is 1, 2 or 3.
                var soundNumber = UnityEngine.Random.Range(1, 4);
                playSound("" + soundNumber);
            }
        }
    }

    void playSound(string soundNumber)
    {
        SoundManager.Instance.PlayGameSoundEffect(SoundCache.Instance.GetClip(_soundFileRoot + soundNumber));
    }

    protected override void CalculateHorizontalVelocity()
    {
        if (_shouldBlockGroundedMovement && _controller.isGrounded)
        {
            // only allow turning around while shooting on the ground
            var originalScaleX = transform.localScale.x;
            if (gameplayInput.Left && originalScaleX > 0)
            {
                FlipTransformX();
            }
            else if (gameplayInput.Right && originalScaleX < 0)
            {
                FlipTransformX();
            }

            // Off ice the character stops dead; on ice it slides to zero through the normal
            // smoothing.
            if (!onIce)
            {
                _velocity.x = 0f;
            }
            else
            {
                _normalizedHorizontalSpeed = 0f;
                ApplyHorizontalSmoothing();
            }
        }
        else
        {
            base.CalculateHorizontalVelocity();
        }
    }
}
