/*
 * Each frame, moves this UI marker to the camera position expressed in worldWrapper's local space,
 * dropping depth.
 */
using UnityEngine;

public class CurrentMinimapLocation : MonoBehaviour
{
    [SerializeField] Camera cam;
    [SerializeField] Transform worldWrapper;

    RectTransform _selfRect;

    void Awake()
    {
        _selfRect = this.transform as RectTransform;
    }

    void Update()
    {
        var pos = worldWrapper.InverseTransformPoint(cam.transform.position);
        _selfRect.anchoredPosition = new Vector2(pos.x, pos.y);
    }
}
