/*
 * Popup backdrop that registers its first instance as Instance. It can be re-parented to stretch
 * over and sit behind its new parent's other children.
 */
using UnityEngine;

public class PopupBackground : MonoBehaviour {
    public static PopupBackground Instance;
    [HideInInspector] public RectTransform rect;

    void Awake()
    {
        if (Instance == null) 
        {
            Instance = this;
        }
        rect = transform as RectTransform;
    }

    public void Attach(Transform parent) {
        transform.SetParent(parent);
        transform.localScale = Vector3.one;
        // Becoming the first sibling makes it draw before, and so behind, the rest of the parent's
        // children.
        transform.SetAsFirstSibling();
        rect.localPosition = Vector3.zero;
        rect.offsetMin = Vector2.zero;
        // Together with offsetMin zero, this stretches the rect to its anchors, with the
        // upper-right corner one unit beyond.
        rect.offsetMax = Vector2.one;
    }
}
