using UnityEngine;

/// <summary>
/// The parent of popups and of their shared background and dismiss button; holds the loading indicator.
/// </summary>
public class PopupMaster : MonoBehaviour
{
    public static PopupMaster Instance;

    public GameObject loadingIndicator;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    public void ShowLoadingIndicator()
    {
        loadingIndicator.SetActive(true);
    }

    public void HideLoadingIndicator()
    {
        loadingIndicator.SetActive(false);
    }
}
