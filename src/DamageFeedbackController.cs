/*
 * Flashes the player sprite between red and its starting color while the active character stays
 * invincible after taking damage. Start subscribes doFeedback to the health event of whichever
 * controller is active at that moment. doFeedback arms the flash, and Update then toggles the
 * color every _flashDelay seconds. Once invincibility ends, Update restores the default color.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterSwapController))]
public class DamageFeedbackController : MonoBehaviour
{
    bool _doFlash;
    float _lastFlashTime;
    /// <summary>
    /// At 0.05 s the color toggles at most about twenty times a second, limited by frame rate.
    /// </summary>
    float _flashDelay = .05f;
    /// <summary>
    /// Internal bool to check for when the damage flash has ended.
    /// Used to reset the sprite's color, with some awkward alpha behavior after.
    /// </summary>
    bool colorReset;

    public SpriteRenderer spriteRenderer;
    Color _defaultSpriteColor;

    public CharacterSwapController swapController;

    void Start()
    {
        swapController = GetComponent<CharacterSwapController>();
        _defaultSpriteColor = spriteRenderer.color;
        swapController.playerMovement.onPlayerHealthChanged += doFeedback;
    }

    private void onDestroy()
    {
        swapController.playerMovement.onPlayerHealthChanged -= doFeedback;
    }

    void doFeedback(int damage)
    {
        // Zero or negative changes, such as healing, never start a flash.
        if(damage > 0)
        {
            _lastFlashTime = Time.time;
            _doFlash = true;
        }
    }

    void Update()
    {
        if (_doFlash)
        {
            // Invincibility is what keeps the flash going; when it ends the color is restored at
            // most once.
            if (!swapController.playerMovement.isInvincible())
            {
                _doFlash = false;
                // only need to reset the color once when the script is done
                if(!colorReset)
                {
                    spriteRenderer.color = _defaultSpriteColor;
                    colorReset = true;
                }
            }
            else
            {
                // With _lastFlashTime at 2.00, the first toggle happens on the first frame after
                // 2.05, and the timer restarts from that frame's time.
                if (_lastFlashTime + _flashDelay < Time.time)
                {
                    if(spriteRenderer.color != _defaultSpriteColor)
                    {
                        spriteRenderer.color = _defaultSpriteColor;
                        colorReset = true;
                    }
                    else
                    {
                        spriteRenderer.color = Color.red;
                        colorReset = false;
                    }
                    _lastFlashTime = Time.time;
                }
            }

        }
    }

    public void Enable()
    {

    }

    public void Disable()
    {

    }
}
