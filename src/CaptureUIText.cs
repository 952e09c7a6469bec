/*
 * Punch-scales and fades a TextMeshPro label to prompt the user, with a rate limit.
 * TryNotifyUserBoardNotInWindow starts a DOTween punch-scale only when none is running and at
 * least two seconds have passed since the last one. If the label is fully transparent, it also
 * fades it in. FadeIn and FadeOut tween only the alpha, between two colors built in Awake.
 * Disabling finishes any punch and hides the label at zero scale.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(TextMeshProUGUI))]
public class CaptureUIText : MonoBehaviour
{
    private RectTransform _selfRect;
    private TextMeshProUGUI _text;

    [Header("Punch Scale Attributes"), SerializeField]
    private Vector3 _punch = new Vector3(0.2f, 0.2f, 0.2f);
        
    [SerializeField]
    private float _duration = 0.5f;

    private const float _NotifyInterval = 2;
    private float _nextNotificationTime;

    [SerializeField]
    private int _vibrato;
    [SerializeField]
    private float _elasticity;

    private Tweener _punchTween;
    private Tweener _fadeTween;

    private Color _opaqueTextColor;
    private Color _transparentTextColor;


    private void Awake()
    {
        _selfRect = transform as RectTransform;
        _text = GetComponent<TextMeshProUGUI>();
        // Both fade targets keep the RGB the label has at Awake and differ only in alpha, so later
        // color edits made elsewhere are overwritten by the next fade.
        var c = _text.color;
        _opaqueTextColor = new Color(c.r, c.g, c.b, 1);
        _transparentTextColor = new Color(c.r, c.g, c.b, 0);
    }

    private void OnDisable()
    {
        if (_punchTween != null)
        {
            // Kill(true) completes the tween, so OnComplete runs and nulls _punchTween; the next
            // notification is therefore not blocked after the component is re-enabled.
            _punchTween.Kill(true);
        }

        _selfRect.localScale = Vector3.zero;
    }

    public void TryNotifyUserBoardNotInWindow()
    {
        if (_punchTween != null)
            return;
        // Example: a punch at t=10 sets the next allowed time to 12, so a call at 11 returns and a
        // call at 12.5 plays.
        if (Time.time < _nextNotificationTime)
            return;
        else
            _nextNotificationTime = Time.time + _NotifyInterval;
        _punchTween =_selfRect
            .DOPunchScale(_punch, _duration, _vibrato, _elasticity)
            .OnStart(() =>
            {
                _nextNotificationTime = Time.time + _NotifyInterval;
            })
            .OnComplete(() =>
            {
                // Scale one also undoes the zero scale that OnDisable leaves behind.
                _selfRect.localScale = Vector3.one;
                _punchTween = null;
            });
        _punchTween.Play();
        if (_text.color == _transparentTextColor)
        {
            FadeIn();
        }
    }

    public void FadeIn()
    {
        Fade(_opaqueTextColor);
    }

    public void FadeOut()
    {
        Fade(_transparentTextColor);
    }

    private void Fade(Color targetColor)
    {
        if(_text.color == targetColor)
        {
            return;
        }

        // Killing a running fade lets the new tween start from the current mid-fade color.
        if (_fadeTween != null && _fadeTween.IsPlaying())
        {
            _fadeTween.Kill();
        }

        _fadeTween = _text.DOColor(targetColor, _duration)
            .OnComplete(() =>
            {
                _text.color = targetColor;
                _fadeTween = null;
            });
        _fadeTween.Play();
    }
}
