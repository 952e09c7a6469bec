/*
 * Button (extending HelpButton) that records the first instance as a static Instance, caches its
 * required UIMovable, and exposes yes and no UIButton fields.
 */
using UnityEngine;

[RequireComponent(typeof(UIMovable))]
public class BackButton : HelpButton
{
    public static BackButton Instance;

    public UIMovable uiMovable;
    public UIButton noButton;
    public UIButton yesButton;

    public override void Awake()
    {
        base.Awake();
        // Only the first BackButton to wake becomes Instance; later ones keep their own uiMovable
        // but never replace it.
        if (Instance == null)
        {
            Instance = this;
        }
        uiMovable = gameObject.GetComponent<UIMovable>();
    }
}
