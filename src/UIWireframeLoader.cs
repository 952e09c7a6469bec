/*
 * Shows a bucket item's PNG and name as a pressable button and raises OnSelect with itself when
 * clicked. Awake hooks the base button's click, down and up events, and OnDestroy unhooks them.
 * Pressing shrinks the button, and releasing restores the scale recorded in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class UIWireframeLoader : UIButton
{
    [HideInInspector]public RawImage renderer;
    [HideInInspector]public SVMPNGBucketItem bucketItem;
    [HideInInspector]public Text uiText;
    public delegate void HandleSelect(UIWireframeLoader ui);
    public event HandleSelect OnSelect;

    private Vector3 _startingScale;
    
    public override void Awake()
    {
        base.Awake();
        uiText = GetComponentInChildren<Text>();
        renderer = GetComponent<RawImage>();
        _startingScale = rect.localScale;
        
        OnClick += handleClick;
        OnDown += handlePress;
        OnUp += handleRelease;
    }

    private void OnDestroy()
    {
        OnClick -= handleClick;
        OnDown -= handlePress;
        OnUp -= handleRelease;
    }

    public void Init(SVMPNGBucketItem item)
    {
        bucketItem = item;
        renderer.texture = item.png;
        // The label is the key up to its first dot, uppercased: "ship.png" gives "SHIP".
        uiText.text = bucketItem.Key.Split('.')[0].ToUpper();
    }

    void handleClick()
    {
        //only invoke if there are subscribers
        if (OnSelect != null)
        {
            OnSelect(this);
        }
    }

    void handlePress()
    {
        // Each axis shrinks by 0.1, so a scale of 1 becomes 0.9.
        rect.localScale = _startingScale - new Vector3(.1f, .1f, .1f);
    }

    void handleRelease()
    {
        rect.localScale = _startingScale;
    }
}
