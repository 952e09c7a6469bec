using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent scene switcher. Each scene's controller sets CurrentScene when it starts, which moves the
/// scene it replaces into PreviousScene.
/// </summary>
public class SceneController : MonoBehaviour
{
    public static SceneController Instance;

    public static readonly Dictionary<SceneName, string> SceneLookup = new Dictionary<SceneName, string>
    {
        { SceneName.Preload, "PreloadScene" },
        { SceneName.Init, "Init" },
        { SceneName.Home, "Home" },
        { SceneName.GameBuilder, "GameBuilder" },
        { SceneName.StarCade, "StarCade" },
        { SceneName.Gameplay, "Gameplay" },
        { SceneName.Story, "Story" },
        { SceneName.CrashRecovery, "CrashRecovery" }
    };

    static SceneName _currentScene;

    public static SceneName PreviousScene { get; private set; }

    public static SceneName CurrentScene
    {
        get { return _currentScene; }
        set
        {
            PreviousScene = _currentScene;
            _currentScene = value;
        }
    }

    void Awake()
    {
        // A duplicate persistent prefab (after CrashRecovery) destroys itself; the first stays the instance.
        if (Instance == null)
            Instance = this;
    }

    public void GoTo(SceneName scene)
    {
        SceneManager.LoadScene(SceneLookup[scene]);
    }
}
