// The overlay's on-screen keyboard: types a line of text (a game's title) or a story block's text and behaviour.
using GarvaRio;
using TMPro;
using UnityEngine;

public class KeyboardController : MonoBehaviour
{
    public delegate void HandleInputComplete(string text);
    public event HandleInputComplete OnInputComplete;
    public delegate void HandleStoryConfig(WhiteData config);
    public event HandleStoryConfig OnStoryConfig;

    public TextMeshProUGUI uiText;
    /// <summary>
    /// Keys that type their label's text.
    /// </summary>
    public UIButtonKey[] characterKeys;
    public UIButtonKey spaceKey;
    public UIButtonKey backspaceKey;
    public UIButtonKey doneKey;
    /// <summary>
    /// The story block's behaviour keys, under storyOptions, which shows only for a story block.
    /// </summary>
    public GameObject storyOptions;
    public UIButtonKey checkpointKey;
    public UIButtonKey endFlagKey;
    public int maxLength = 24;

    private string _text = string.Empty;
    private bool _isStoryBlock;
    private GridLocation _location;
    private StoryBehavior _behavior;

    void Start()
    {
        foreach (UIButtonKey key in characterKeys)
        {
            string character = key.GetComponentInChildren<TextMeshProUGUI>().text;
            key.OnClick += () => Type(character);
        }
        spaceKey.OnClick += () => Type(" ");
        backspaceKey.OnClick += Backspace;
        doneKey.OnClick += Done;
        checkpointKey.OnClick += () => SetBehavior(StoryBehavior.Checkpoint);
        endFlagKey.OnClick += () => SetBehavior(StoryBehavior.EndFlag);
    }

    void Update()
    {
        if (backspaceKey.TryRepeatPress())
            Backspace();
    }

    public void InitWithText(string text)
    {
        _isStoryBlock = false;
        Open(text);
    }

    /// <summary>
    /// Edits the story block at loc from its config, if any; the block's decoration is not shown.
    /// </summary>
    public void SetToModeStoryBlock(GridLocation loc, ConfigData config, Project project)
    {
        var white = config as WhiteData;
        _isStoryBlock = true;
        _location = loc;
        _behavior = white != null ? white.behavior : StoryBehavior.None;
        Open(white != null ? white.text : string.Empty);
    }

    private void Open(string text)
    {
        _text = text ?? string.Empty;
        gameObject.SetActive(true);
        storyOptions.SetActive(_isStoryBlock);
        Refresh();
    }

    private void Type(string character)
    {
        if (_text.Length < maxLength)
            _text += character;
        Refresh();
    }

    private void Backspace()
    {
        if (_text.Length > 0)
            _text = _text.Substring(0, _text.Length - 1);
        Refresh();
    }

    /// <summary>
    /// A second press of the same behaviour key sets it back to None.
    /// </summary>
    private void SetBehavior(StoryBehavior behavior)
    {
        _behavior = _behavior == behavior ? StoryBehavior.None : behavior;
        Refresh();
    }

    private void Refresh()
    {
        uiText.SetText(_text);
        if (checkpointKey.isActive != (_behavior == StoryBehavior.Checkpoint))
            checkpointKey.ToggleState();
        if (endFlagKey.isActive != (_behavior == StoryBehavior.EndFlag))
            endFlagKey.ToggleState();
    }

    private void Done()
    {
        gameObject.SetActive(false);
        if (_isStoryBlock)
        {
            if (OnStoryConfig != null)
                OnStoryConfig(new WhiteData(_location, _behavior, _text));
        }
        else if (OnInputComplete != null)
            OnInputComplete(_text);
    }
}
