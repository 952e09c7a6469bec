// The blinking underscore after a label's text, run by AutoType once it has typed the text.
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class Cursor : MonoBehaviour
{
    public float blinkInterval = 0.5f;
    [HideInInspector]
    public bool shouldRun;

    private TextMeshProUGUI _uiText;
    private string _text = string.Empty;
    private bool _shown;
    private float _nextBlink;

    void Awake()
    {
        _uiText = GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// The text to blink after; the next blink shows the underscore.
    /// </summary>
    public void Reset(string text)
    {
        _text = text;
        _shown = false;
        _nextBlink = 0f;
    }

    void Update()
    {
        if (!shouldRun || Time.time < _nextBlink)
            return;
        _nextBlink = Time.time + blinkInterval;
        _shown = !_shown;
        _uiText.SetText(_shown ? _text + "_" : _text);
    }
}
