/*
 * Moves the camera's cached transform, either with a DOTween move that is returned to the caller
 * or instantly; Awake must run first to fill the cache.
 */
using DG.Tweening;
using UnityEngine;

public class HomeMiniCamera : MonoBehaviour
{
    [HideInInspector]
    public Transform transform;

    private void Awake()
    {
        transform = gameObject.transform;
    }
    public Tweener ZoomOut(Vector3 position, float speed, Ease ease)
    {
        return transform.DOMove(position, speed).SetEase(ease).Play();
    }
    public void ZoomImmediate(Vector3 position)
    {
        transform.position = position;
    }
}
