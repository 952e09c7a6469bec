// The account button's badge: pressing it opens the account popup in the overlay.
using UnityEngine;

public class UserBadge : MonoBehaviour
{
    public static UserBadge Instance;

    public GameObject accountManagerPrefab;

    void Awake()
    {
        Instance = this;
    }

    public void HandleAccountButtonPressed()
    {
        OverlayController.Instance.InstantiatePrefab(accountManagerPrefab);
    }
}
