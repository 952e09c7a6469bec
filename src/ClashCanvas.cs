using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The persistent scene-transition curtain: its two panels slide together over the screen, the scene
/// loads behind them, and the new scene's controller opens them again with TryOpen.
/// </summary>
public class ClashCanvas : MonoBehaviour
{
    public static ClashCanvas Instance;

    public RectTransform leftPanel;
    public RectTransform rightPanel;
    /// <summary>
    /// How far each panel sits off its side of the screen when open; closed they are at 0.
    /// </summary>
    public float openOffset = 1500f;
    public float duration = 0.4f;

    bool _closed;

    void Awake()
    {
        // On the persistent prefab, which keeps itself across scenes and destroys a duplicate.
        if (Instance != null)
            return;
        Instance = this;
        // Starts open: the first scenes play without a transition.
        leftPanel.anchoredPosition = new Vector2(-openOffset, 0f);
        rightPanel.anchoredPosition = new Vector2(openOffset, 0f);
    }

    /// <summary>
    /// A popup handed on is dismissed once the closed panels hide it.
    /// </summary>
    public void ClashToScene(SceneName scene, UIPopupMenu popup = null)
    {
        move(0f).OnComplete(() =>
        {
            if (popup != null)
                popup.DismissImmediate();
            _closed = true;
            SceneManager.LoadScene(SceneController.SceneLookup[scene]);
        });
    }

    /// <summary>
    /// Opens the curtain if a transition closed it.
    /// </summary>
    public void TryOpen()
    {
        if (_closed)
        {
            _closed = false;
            move(1f);
        }
    }

    /// <summary>
    /// 0 closes, 1 opens; a move stops the one before it.
    /// </summary>
    Tween move(float open)
    {
        leftPanel.DOKill();
        rightPanel.DOKill();
        rightPanel.DOAnchorPos(new Vector2(openOffset * open, 0f), duration).Play();
        return leftPanel.DOAnchorPos(new Vector2(-openOffset * open, 0f), duration).Play();
    }
}
