/*
 * UIButton that registers the first instance as a static Instance, caches its UIMovable, and can
 * re-parent itself into a corner of another transform.
 */
using UnityEngine;

[RequireComponent(typeof(UIMovable))]
public class DismissButton : UIButton {
    public static DismissButton Instance;

    [HideInInspector] public UIMovable uiMovable;

    public override void Awake()
    {
        base.Awake();
        if (Instance == null)
        {
            Instance = this;
        }
        uiMovable = gameObject.GetComponent<UIMovable>();
    }

    /// <summary>
    /// Resets scale and local position after re-parenting, then sets the anchored position to (-5,
    /// -5) relative to its anchors.
    /// </summary>
    public void Attach(Transform parent) {
        transform.SetParent(parent);
        transform.localScale = Vector3.one;
        rect.localPosition = Vector3.zero;
        rect.anchoredPosition = new Vector2(-5, -5);
    }
}
