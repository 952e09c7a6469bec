// The builder's planet "next" button: a click raises the queued planet and its mode switch's next mode.
using GarvaRio;
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class ThemeChoice : MonoBehaviour
{
    public delegate void HandleSelect(Locale choice, Mode mode);
    public event HandleSelect OnSelect;

    public Locale choice;
    public GameBuilder.ModeSwitchAction modeSwitchAction;

    void Start()
    {
        GetComponent<UIButton>().OnClick += handleClick;
    }

    void OnDestroy()
    {
        GetComponent<UIButton>().OnClick -= handleClick;
    }

    private void handleClick()
    {
        if (OnSelect != null)
            OnSelect(choice, modeSwitchAction.mode);
    }
}
