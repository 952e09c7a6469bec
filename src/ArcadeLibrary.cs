// The base of the arcade's online lists: the games that a server route returns, in the rows of the library's scroller.
using System;
using GarvaRio;
using UnityEngine;

public abstract class ArcadeLibrary : Library
{
    /// <summary>
    /// The server route of the list, set by each list in Awake.
    /// </summary>
    public string url;

    public override void Start()
    {
        // The arcade scene has no controller of its own: its lists mark the scene (the game menu and cells read it) and open
        // the curtain that the move here closed.
        SceneController.CurrentScene = SceneName.StarCade;
        ClashCanvas.Instance.TryOpen();
        base.Start();
    }

    /// <summary>
    /// Fetches the list (a JSON array of games) into the rows' data; the callback says whether it came. A failure keeps the
    /// rows as they were.
    /// </summary>
    public void GetGames(string url, Action<bool> callback)
    {
        ServerInterface.GetUrl(url, false, (didGet, response) =>
        {
            if (didGet)
            {
                _data.Clear();
                foreach (GameMeta meta in JsonUtility.FromJson<GameList>("{\"games\":" + response + "}").games)
                    _data.Add(meta);
            }
            callback(didGet);
        });
    }

    // JsonUtility reads no top-level array, so the reply is wrapped as this.
    [Serializable]
    class GameList
    {
        public GameMeta[] games;
    }
}
