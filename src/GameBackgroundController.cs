/*
 * Shows or hides a UI background by scaling its RectTransform to one or zero. Awake caches the
 * UIBackground and sets the rect's sizeDelta height to the rect's current width.
 */
using UnityEngine;

public class GameBackgroundController : MonoBehaviour
{

    [HideInInspector]
    public RectTransform rect;

    [HideInInspector]
    public UIBackground uiBackground;

    public Camera bgCamera;

    private void Awake()
    {
        uiBackground = GetComponent<UIBackground>();
        rect = this.transform as RectTransform;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.rect.width);
    }

    public void Activate()
    {
        rect.localScale = Vector3.one;
    }

    public void DeActivate()
    {
        rect.localScale = Vector3.zero;
    }

}
