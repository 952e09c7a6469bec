/*
 * A pooled world-space speech bubble. The pool calls EarlyAwake once after instantiating it.
 * PrepareSpawn moves it under the gameplay world and points its canvas at the gameplay camera.
 * SetText then fits the scroll content to the text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GarvaRio;

public class SpeechBubble : PoolableComponent
{
    public TextMeshProUGUI textComponent;
    private Canvas _canvas;
    private ScrollRect _scrollRect;

    public override void EarlyAwake()
    {
        transform = gameObject.transform;
        spawned = false;

        _canvas = GetComponentInChildren<Canvas>();
        _scrollRect = GetComponentInChildren<ScrollRect>();
    }

    public override void PrepareSpawn()
    {
        spawned = true;
        transform.SetParent(GameplayController.Instance.worldWrapperTransform);
        _canvas.worldCamera = GameplayController.Instance.gameplayCamera;
        gameObject.SetActive(true);
    }

    public override void PrepareDespawn()
    {
        spawned = false;
        gameObject.SetActive(false);
    }

    // Should not be called because of GC allocations. Always call PrepareDespawn() then return to pool stack.
    public override void Despawn() { }

    public void SetText(string text)
    {
        textComponent.text = text;
        // Content height is the text's preferred height plus 12 units of padding, so 76-high text
        // gives 88. The width is kept as it is.
        _scrollRect.content.sizeDelta = new Vector2(_scrollRect.content.sizeDelta.x, textComponent.preferredHeight + 12f);
        // A value of 1 scrolls to the top, so each new text starts at its first line.
        _scrollRect.verticalNormalizedPosition = 1f;
    }
}
