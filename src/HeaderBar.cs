using UnityEngine;

/// <summary>
/// The screen's header, where the nav button sits while its menu is closed.
/// </summary>
public class HeaderBar : MonoBehaviour
{
    public static HeaderBar Instance;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }
}
