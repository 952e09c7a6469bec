/*
 * List tile whose setters return the item itself, so calls can be chained. Pointer clicks are
 * passed on through OnClick. Reset hides the info block and turns the outline white; SetTitle and
 * SetText show the block again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class UILibraryItem : MonoBehaviour, IPointerClickHandler
{
    public delegate void HandleClick();
    public event HandleClick OnClick;

    [Header("UI Layout")]
    public RectTransform infoContainer;
    public UIBackground uiBackground;
    public UnityEngine.UI.Graphic outline;
    public UILibraryGameMenu gameDetailsMenu;

    [Header("Text Data")]
    public TextMeshProUGUI uiTextTitle;

    public UILibraryItem Reset()
    {
        outline.color = Color.white;
        infoContainer.localScale = Vector3.zero;
        return this;
    }

    public UILibraryItem SetOutline(Color color)
    {
        outline.color = color;
        return this;
    }

    public UILibraryItem SetTitle(string title)
    {
        infoContainer.localScale = Vector3.one;
        uiTextTitle.SetText(title);
        return this;
    }

    public UILibraryItem SetText(string title, int rooms, string date)
    {
        infoContainer.localScale = Vector3.one;
        uiTextTitle.SetText(title);
        // SetText also makes the whole tile visible and renames its GameObject to the title, so
        // the hierarchy lists it under that name.
        gameObject.transform.localScale = Vector3.one;
        gameObject.name = title;
        return this;
    }

    public UILibraryItem SetPixels(byte[] pixels)
    {
        uiBackground.Init(pixels);
        return this;
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eData)
    {
        // With no subscribers a click does nothing.
        if (OnClick != null)
        {
            OnClick();
        }
    }
}
