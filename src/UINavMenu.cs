/*
 * A menu hidden and shown by scale rather than by deactivation, so its object stays active and
 * Start still subscribes its buttons. Activate and Deactivate change its scale and the nav button
 * together. Choosing Settings or Help closes the menu first, then has the overlay instantiate that
 * popup.
 */
using UnityEngine;

/// <summary>
/// The menu that the nav button opens over the overlay: Settings and Help open their popups.
/// </summary>
public class UINavMenu : MonoBehaviour
{
    public static UINavMenu Instance;

    public UIButton settingsButton;
    public UIButton helpButton;
    public GameObject settingsPopupPrefab;
    public GameObject helpPopupPrefab;

    public bool isActive { get; private set; }

    void Awake()
    {
        // Only the first instance registers; a later one is not destroyed here, but it never
        // becomes Instance.
        if (Instance == null)
            Instance = this;
        transform.localScale = Vector3.zero;
    }

    void Start()
    {
        settingsButton.OnClick += handleSettings;
        helpButton.OnClick += handleHelp;
    }

    void OnDestroy()
    {
        settingsButton.OnClick -= handleSettings;
        helpButton.OnClick -= handleHelp;
    }

    public void Activate()
    {
        isActive = true;
        transform.localScale = Vector3.one;
        NavButton.Instance.Activate();
    }

    public void Deactivate()
    {
        isActive = false;
        transform.localScale = Vector3.zero;
        // NavButton is checked for null here, unlike in Activate, so Deactivate still runs when no
        // nav button exists.
        if (NavButton.Instance != null)
            NavButton.Instance.Deactivate();
    }

    void handleSettings()
    {
        Deactivate();
        OverlayController.Instance.InstantiatePrefab(settingsPopupPrefab);
    }

    void handleHelp()
    {
        Deactivate();
        OverlayController.Instance.InstantiatePrefab(helpPopupPrefab);
    }
}
