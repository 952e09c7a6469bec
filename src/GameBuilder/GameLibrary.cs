using System.Diagnostics;
using System.IO;
using UnityEngine;
using GarvaRio;
using EnhancedUI.EnhancedScroller;
using BestHTTP;
using System.Linq;
using TMPro;

using Debug = UnityEngine.Debug;
using EnhancedUI;

namespace GameBuilder {
public class GameLibrary : Library
{
	[HideInInspector]
	public Splash splashMode;

	[Tooltip("This is the mode to switch to when a game from the library is selected")]
	public Mode transitionMode;

	public override void Awake() {
		base.Awake();
	}

	public override void Start()
	{
		splashMode = GetComponentInParent<Splash>();
		base.Start();
		LoadMyGamesMeta();
	}

	public void LoadMyGamesMeta() {
		bool skipConversions = false;

		// Always true here, so LoadStoryMaps and the prefs flag are never reached.
		skipConversions = true;

		Stopwatch sw = new Stopwatch ();
		sw.Start ();

		if (!skipConversions && !PrefsManager.Instance.hasLoaded081b1) {
			LoadStoryMaps();
			PrefsManager.Instance.hasLoaded081b1 = true;
		}

		// Rebuilt from disk on every call. A directory without a meta file is skipped without
		// notice.
		_data.Clear();
		foreach (var di in Game.GetSavedDirectories()) {
			var path = di.FullName + "/" + GameMeta.Filename;
			if (File.Exists (path)) {
				GameMeta meta = new GameMeta(File.ReadAllText(path));
				_data.Add(meta);
			}
		}
		sw.Stop();
		Debug.Log("Library Unpack : <color=cyan>" + sw.ElapsedMilliseconds + "</color>ms");
		scroller.ReloadData();
	}

	public void LoadStoryMaps() {
	}

	public void CreateLibraryItem(Game g)
	{
        // New games go at index 0, so the newest shows first. The meta is built now (a new game has none
        // until its first save) and later saves update it in place; the cells show it when the library is
        // shown again, by when the game has its planet.
        g.ToJSON();
        _data.Insert(g.meta, 0);
    }

	public bool TryDeleteGame (Game game)
	{
		// Find Index
		int gameDataIndex = -1;
		for (int i = 0; i < _data.Count; i++) {
			GameMeta meta = _data[i];
			if (meta.id == game.id) {
				gameDataIndex = i;
				break;
			}
		}

		// If no index, game doesnt exist, dont delete
		if (gameDataIndex < 0) {
			return false;
		}

		// Remove Game
		GameMeta removedGame = _data.RemoveAt(gameDataIndex);
		// The game is only taken out of the list here; DeleteGamePanel deletes its files only
		// after this returns true.
		if (removedGame == null) {
		// if it doesnt remove from the array
			return false;
		}

		// ClearAll before ReloadData, so recycled cells don't keep showing the removed game.
		scroller.ClearAll();
		scroller.ReloadData();
		
		return true;
	}
}

}
