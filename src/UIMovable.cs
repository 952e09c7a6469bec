/*
 * Slides a RectTransform between a hidden and a visible anchored position, either instantly or
 * with a DOTween tween using the set ease and duration. isVisible holds the target state. Each
 * animated call kills any running tween first, so two tweens never drive the position at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GarvaRio;
using UnityEngine.Assertions;
using TMPro;
using DG.Tweening;

public class UIMovable : MonoBehaviour
{
    [HideInInspector] public RectTransform rect;
    [Header("Positioning")]
    public Vector2 hiddenPosition;
    public Vector2 visiblePosition;
    
    [Header("Animation")]
    public bool shouldAnimate = true;
    public Ease ease = Ease.InOutQuad;
    public float duration = 0.2f;
    
    [Header("State Tracking")]
    public bool hideOnStart;

    public bool isVisible = true;

    Tweener _showTweener;
    Tweener _hideTweener;
    Tweener _moveTweener;

    void Awake()
    {
        // Awake sets rect, so the other methods need it to have run; rect is null when the object
        // has no RectTransform.
        rect = transform as RectTransform;
    }

    void Start()
    {
        // Snaps into place without a tween, so the element starts hidden on its first frame.
        if (hideOnStart)
        {
            rect.anchoredPosition = hiddenPosition;
            isVisible = false;
        }
    }

    public void Show()
    {
        // The instant setters only log a warning when shouldAnimate is on; they still move the
        // rect.
        if (shouldAnimate)
            Debug.Log("<color=yellow>WARNING : You called the non-animated version but have shouldAnimate set to TRUE</color>");

        rect.anchoredPosition = visiblePosition;
        isVisible = true;
    }

    public void Hide()
    {
        if (shouldAnimate)
            Debug.Log("<color=yellow>WARNING : You called the non-animated version but have shouldAnimate set to TRUE</color>");
        
        rect.anchoredPosition = hiddenPosition;
        isVisible = false;
    }

    public void Move(Vector2 pos)
    {
        if (shouldAnimate)
            Debug.Log("<color=yellow>WARNING : You called the non-animated version but have shouldAnimate set to TRUE</color>");
        
        rect.anchoredPosition = pos;
    }

    void killAll()
    {
        if (_showTweener != null)
            _showTweener.Kill();
        
        if (_hideTweener != null)
            _hideTweener.Kill();
        
        if (_moveTweener != null)
            _moveTweener.Kill();
    }

    public Tweener Show_Animated(TweenCallback onComplete = null)
    {
        killAll();

        // isVisible flips when the tween starts, not when it completes, so reads mid-animation see
        // the target state.
        isVisible = true;
        // onComplete runs only if this tween finishes. A later animated call's killAll kills
        // without completing, so the callback is then skipped.
        _showTweener = rect.DOAnchorPos(visiblePosition, duration).SetEase(ease).OnComplete(onComplete).Play();
        return _showTweener;
    }

    public Tweener Hide_Animated(TweenCallback onComplete = null)
    {
        killAll();

        isVisible = false;
        _hideTweener = rect.DOAnchorPos(hiddenPosition, duration).SetEase(ease).OnComplete(onComplete).Play();
        return _hideTweener;
    }

    public Tweener Move_Animated(Vector2 pos)
    {
        killAll();
        // Moving does not change isVisible.
        _moveTweener = rect.DOAnchorPos(pos, duration).SetEase(ease).Play();
        return _moveTweener;
    }
}
