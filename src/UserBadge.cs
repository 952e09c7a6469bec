// The account button's badge (the signed-in user's avatar and name): pressing it opens the account popup, or the edit-profile
// popup once signed in.
using GarvaRio;
using TMPro;
using UnityEngine;

public class UserBadge : MonoBehaviour
{
    public static UserBadge Instance;

    public GameObject accountManagerPrefab;
    public GameObject editProfilePrefab;
    public UIButton accountButton;
    public UIBoard avatar;
    public TextMeshProUGUI userName;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        accountButton.OnClick += HandleAccountButtonPressed;
        DisplayUserAvatar();
        DisplayCurrentUserName();
    }

    void OnDestroy()
    {
        accountButton.OnClick -= HandleAccountButtonPressed;
    }

    public void HandleAccountButtonPressed()
    {
        OverlayController.Instance.InstantiatePrefab(PrefsManager.Instance.isLoggedIn ? editProfilePrefab : accountManagerPrefab);
    }

    public void DisplayCurrentUserName()
    {
        User user = UserStateManager.Instance.currentUser;
        userName.text = user != null ? user.userName : string.Empty;
    }

    /// <summary>
    /// Blank when there is no user or the user has no avatar board.
    /// </summary>
    public void DisplayUserAvatar()
    {
        User user = UserStateManager.Instance.currentUser;
        if (user != null && user.userAvatar != null && user.userAvatar.colors != null && user.userAvatar.colors.Length > 0)
            avatar.Init(user.userAvatar.colors);
        else
            avatar.Reset();
    }
}
