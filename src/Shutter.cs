/*
 * Animates a shutter of several panels with DOTween. Closing tweens each panel from its start to
 * its end position while the whole rect turns from zero to +rotation. Opening tweens the panels
 * back while the rect turns from zero to -rotation. Run chains the two in a coroutine, waiting for
 * the close to finish and for two frame ends before opening. rect is set in Start, so every other
 * method needs Start to have run.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Shutter : MonoBehaviour
{
    [HideInInspector] public RectTransform rect;
    public RectTransform[] rects;
    /// <summary>
    /// These arrays are index-matched with rects and need at least rects.Length entries;
    /// SetAllToTargetPositions walks the target array's length across rects.
    /// </summary>
    public Vector2[] startPositions;
    public Vector2[] endPositions;
    public float duration = .8f, rotation = 15f;

    void Start()
    {
        rect = transform as RectTransform;
        for (int i = 0; i < rects.Length; i++)
        {
            rects[i].anchoredPosition = startPositions[i];
        }
    }

    public void Run()
    {
        StartCoroutine(CloseAndOpenShutter());
    }

    IEnumerator CloseAndOpenShutter()
    {
        Sequence closeSeq = CloseShutter();
        yield return closeSeq.WaitForCompletion();

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        OpenShutter();
    }

    public void OpenShutterImmediate()
    {
        rect.rotation = Quaternion.Euler(new Vector3(0, 0, -rotation));
        SetAllToTargetPositions(startPositions);
    }

    public void CloseShutterImmediate()
    {
        rect.rotation = Quaternion.Euler(new Vector3(0, 0, rotation));
        SetAllToTargetPositions(endPositions);
    }

    void SetAllToTargetPositions(Vector2[] targetPositions)
    {
        for (int i = 0; i < targetPositions.Length; i++)
        {
            rects[i].anchoredPosition = targetPositions[i];
        }
    }

    public Sequence CloseShutter()
    {
        Sequence seq = DOTween.Sequence();
        // The zero-length rotation resets the angle first; Join starts each later tween at the
        // same time, so the turn and the panel moves run in parallel.
        seq.Append(rect.DORotate(Vector3.zero, 0));
        seq.Join(rect.DORotate(new Vector3(0, 0, rotation), duration));

        for (int i = 0; i < rects.Length; i++)
        {
            rects[i].anchoredPosition = startPositions[i];
            seq.Join(rects[i].DOAnchorPos(endPositions[i], duration));

        }
        // Snaps the panels to their exact targets once the tweens end.
        seq.OnComplete(() => SetAllToTargetPositions(endPositions));
        seq.Play();
        return seq;
    }

    public Sequence OpenShutter()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(rect.DORotate(Vector3.zero, 0));
        seq.Join(rect.DORotate(new Vector3(0, 0, -rotation), duration));

        for (int i = 0; i < rects.Length; i++)
        {
            seq.Join(rects[i].DOAnchorPos(startPositions[i], duration));
        }
        seq.OnComplete(() => SetAllToTargetPositions(startPositions));
        seq.Play();
        return seq;
    }
}
