/*
 * A pooled marker that bobs above a parent. Init attaches it and starts an endless tween. Show and
 * Hide switch it by scale. PrepareDespawn stops the tween and restores the scale before the object
 * is pooled.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class SpeechIndicator : PoolableComponent
{
    public Vector3 showScale;


    private Tweener _tweener;

    public override void EarlyAwake()
    {
        transform = gameObject.transform;
        spawned = false;

        // The prefab's starting scale is captured once. Show and PrepareDespawn restore this
        // visible scale.
        showScale = transform.localScale;
    }

    public override void PrepareSpawn()
    {
        spawned = true;
        transform.SetParent(GameplayController.Instance.worldWrapperTransform);
        gameObject.SetActive(true);
    }

    public override void PrepareDespawn()
    {
        _tweener.Kill();
        // Restoring the scale means a bubble pooled while hidden comes back visible.
        transform.localScale = showScale;
        spawned = false;
        gameObject.SetActive(false);
    }

    public override void Despawn()
    {
        SpeechIndicatorPool.Instance.Despawn(this);
    }

    public void Init(Transform parent)
    {
        transform.SetParent(parent);
        // The marker sits one unit above the parent's origin.
        transform.localPosition = new Vector3(0f, 1.0f, 0f);
        // The marker yoyos between local y 1.0 and 1.2, taking 0.35 seconds each way. A loop count
        // of -1 makes it repeat forever.
        _tweener = transform.DOLocalMoveY(transform.localPosition.y + 0.2f, 0.35f).SetLoops(-1, LoopType.Yoyo).Play();
    }


    public void Show()
    {
        transform.localScale = showScale;
    }

    public void Hide()
    {
        transform.localScale = Vector3.zero;
    }
}
