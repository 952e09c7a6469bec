using GarvaRio;
using UnityEngine;

/// <summary>
/// The signed-in user, on the persistent prefab; a user signed in on an earlier run comes back from
/// PrefsManager.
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
        currentUser = PrefsManager.Instance.isLoggedIn ? PrefsManager.Instance.currentUser : null;
    }

    public bool HasActiveUser()
    {
        return currentUser != null && !string.IsNullOrEmpty(currentUser._id);
    }

    /// <summary>
    /// Takes the user from the server's reply.
    /// </summary>
    public void Load(string json)
    {
        currentUser = JsonUtility.FromJson<User>(json);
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
