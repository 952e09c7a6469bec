using UnityEngine;
using UnityEngine.UI;
using TMPro;

using GarvaRio;
using BestHTTP;
using System;

namespace GameBuilder {
[RequireComponent(typeof(UILibraryItem))]
public class GameLibraryItem : MonoBehaviour
{
	// these next two variables cannot live in one without making the server choke on a huge request when hitting the arcade
	// this fullGame of yours is for local use
	Game _fullGame;

	// this is to be used for server response
	public GameMeta gameMeta;

	// if we have the whole Game object, lets use it... only local games will have it!
	public Game fullGame {get {return _fullGame;} set { _fullGame = value; } }

	[HideInInspector]
	public UILibraryItem ui;

	[HideInInspector]
	public GameLibrary gameLibrary;

	public AudioSource openGameSound;

	[HideInInspector]
	public HeroThumbnail heroThumb;

	void Awake()
	{
		ui = GetComponent<UILibraryItem>();
		heroThumb = GetComponentInChildren<HeroThumbnail>();
    }

	void Start()
	{
		gameLibrary = GetComponentInParent<GameLibrary>();
	}

	void OnDestroy() {
		unsubscribeGameEvents();
	}

	void subscribeGameEvents() {
		ui.OnClick += handleClick;
	}

	void unsubscribeGameEvents() {
		ui.OnClick -= handleClick;
	}

	public void SetData(GameMeta gameData)
	{
		// Dropped on every rebind, because a recycled cell might still hold another game's full
		// data.
		fullGame = null;
		if (gameData != null) {
			// Unsubscribe before subscribing, so a reused cell never handles one click twice.
			unsubscribeGameEvents();
			gameMeta = gameData;
			subscribeGameEvents();
		
			UpdateVisual();
		} else {
			ClearData();
		}
	}

	public void UpdateVisual() {
		int levelCount = gameMeta.levelCount;
		ui.SetText(gameMeta.title, levelCount, gameMeta.lastModifiedDate)
			.SetOutline(CharacterUtilities.GetHeroColor(gameMeta.heroChoice));

		
		ui.SetPixels(AssetManager.Instance.GetBackground(gameMeta.locale).colors);

		if (gameMeta.heroChoice == CharacterOption.Boba) {
			heroThumb.DisplayBobaWithoutHisStupidAntenna();
    	} else {
			heroThumb.DisplayHeroAvatar(gameMeta.heroChoice, gameMeta.locale);
		}
	}

	public void ClearData()
	{
		ui.Reset();
	}

	void handleClick() {
		openGameSound.Play();

		// Create Selected GameObject
		UILibraryGameMenu activeGameDetailsMenu = Instantiate<UILibraryGameMenu>(ui.gameDetailsMenu);

		// The menu is created before the data is known; if the server fetch fails, it stays open
		// without Init.
		if (fullGame != null) {
			// we already have it, so we good
			activeGameDetailsMenu.Init(fullGame);
			activeGameDetailsMenu.gameLibraryItem = this;
			activeGameDetailsMenu.gameLibraryItem.gameLibrary = gameLibrary;
		} else if (SceneController.CurrentScene == SceneName.StarCade) {
			// we want to load it form the server, that's what we use gameMeta for!
			ServerInterface.GetUrl("v2/games/" + gameMeta._id + "?populate=owner", false, delegate (bool didGet, string response) {
					if (didGet) {	// successfully loaded game json
						fullGame = new Game(response);
			
						activeGameDetailsMenu.Init(fullGame);
						activeGameDetailsMenu.gameLibraryItem = this;
						activeGameDetailsMenu.gameLibraryItem.gameLibrary = gameLibrary;
					}
					else {	// failure 
						Debug.LogError("OH GOD! Couldn't get the full game");
					}
				});
		} else if (SceneController.CurrentScene == SceneName.GameBuilder) {
			// A local game is read again from disk by id on each click in the builder.
			fullGame = Game.GetGameById(gameMeta.id);
			
			activeGameDetailsMenu.Init(fullGame);
			activeGameDetailsMenu.gameLibraryItem = this;
			activeGameDetailsMenu.gameLibraryItem.gameLibrary = gameLibrary;
		} else {
			throw new System.Exception("Trying to click on a library item in a scene that isn't gamebuilder or Arcade");
		}
	}
}
}
