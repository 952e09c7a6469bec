using GarvaRio;
using UnityEngine;

/// <summary>
/// The signed-in user (or the one part way through signing up), on the persistent prefab; the user of an
/// earlier run comes back from PrefsManager with its credentials.
/// </summary>
public class UserStateManager : MonoBehaviour
{
    public static UserStateManager Instance;

    public User currentUser;

    void Awake()
    {
        // A second persistent prefab (after CrashRecovery) is destroyed; the first keeps the user.
        if (Instance != null && Instance != this)
        {
            return;
        }
        Instance = this;
        currentUser = PrefsManager.Instance.currentUser;
        if (currentUser != null)
        {
            // Until the sign-up's last steps set a password, the user has the default one.
            ServerInterface.AuthKey = currentUser.userName;
            ServerInterface.AuthSecret = string.IsNullOrEmpty(currentUser.userPass) ? PrefsManager.Instance.tempPassword : currentUser.userPass;
        }
    }

    public bool HasActiveUser()
    {
        return currentUser != null && !string.IsNullOrEmpty(currentUser._id);
    }

    /// <summary>
    /// Takes the user from the server's reply and keeps it for the next run, with the password signed in
    /// with (replies carry none).
    /// </summary>
    public void Load(string json)
    {
        currentUser = JsonUtility.FromJson<User>(json);
        currentUser.userPass = ServerInterface.AuthSecret;
        PrefsManager.Instance.currentUser = currentUser;
    }

    public void UpdateCurrentUserName(string userName)
    {
        currentUser.userName = userName;
    }

    public void Logout()
    {
        currentUser = null;
        PrefsManager.Instance.isLoggedIn = false;
        PrefsManager.Instance.currentUser = null;
    }
}
