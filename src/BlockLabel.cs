/*
 * Shows a category caption, chosen from a block colour mode's colour, beside that mode's rect.
 * ReInit sets the text and calls Move, which aligns the label vertically with the mode while
 * keeping the x it had at Awake. Hide and Show toggle it through scale. Awake caches the rect and
 * start position, so it must run before the other methods.
 */
using DG.Tweening;
using GarvaRio;
using UnityEngine;

public class BlockLabel : MonoBehaviour
{
    [HideInInspector]
    public RectTransform rect;

    [HideInInspector]
    public TMPro.TextMeshProUGUI uiText;

    public Vector2 offset = new Vector2(-5f, 0f);
    public float animSpeed = 0.2f;
    public Ease ease = Ease.Linear;

    private Vector2 _startPos;

    private void Awake()
    {
        rect = transform as RectTransform;
        uiText = GetComponent<TMPro.TextMeshProUGUI>();
        _startPos = rect.anchoredPosition;
    }

    public void ReInit(GameBuilder.BlockColorMode colorMode)
    {
        // A colour with no case here leaves the label empty.
        string label = string.Empty;
        switch (colorMode.blockColor)
        {
            case BlockColor.Red:
                label = "Hazards >";
                break;
            case BlockColor.Orange:
                label = "Action Blocks >";
                break;
            case BlockColor.Yellow:
                label = "Coins >";
                break;
            case BlockColor.Green:
                label = "Terrain >";
                break;
            case BlockColor.Blue:
                label = "Liquid >";
                break;
            case BlockColor.Purple:
                label = "Enemies >";
                break;
            case BlockColor.Pink:
                label = "Power-Ups >";
                break;
            case BlockColor.White:
                label = "Story Blocks >";
                break;
            case BlockColor.Blank:
                label = "Eraser >";
                break;
        }
        uiText.SetText(label);
        // Y sits below the mode's centre by half its height minus 6: anchored y -100 and height 40
        // give -100 - (20 - 6) = -114. Move ignores the x passed in.
        Vector2 position = new Vector2(colorMode.rect.anchoredPosition.x, colorMode.rect.anchoredPosition.y - (((colorMode.rect.sizeDelta.y / 2) - 6)));

        Move(position);
    }

    public void Move(Vector2 pos)
    {
        rect.localScale = Vector3.one;
        rect.anchoredPosition = new Vector2(_startPos.x, pos.y);
    }

    public void Hide()
    {
        rect.localScale = Vector3.zero;
    }

    public void Show()
    {
        rect.localScale = Vector3.one;
    }
}
