/*
 * Fetches games from the v2/games/newest endpoint once on Start and reloads the scroller only when
 * the request reports success.
 */
using System.Runtime.CompilerServices;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

public class NewestGamesLibrary : ArcadeLibrary {

	public static NewestGamesLibrary Instance;
	
	private void Awake() {
		if (Instance == null)
			Instance = this;

		this.url = "v2/games/newest";
	}

	private void Start() {
		base.Start();

		GetNewestGames();
	}

	public void GetNewestGames() {
		GetGames(url, isGood => {
			if (isGood) {
				scroller.ReloadData();
			}
		});
	}
}
