/*
 * Fills a tile with the game owner's name, or empty text when there is none, and the hero
 * thumbnail for the game's hero choice and locale, with a separate display call for Boba.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class FeaturedTile : InfoTile {
	public TextMeshProUGUI usernameText;
	public HeroThumbnail heroThumb;
	
	public override void Start () {
		base.Start();
		if(_gameMeta.owner.userName != null) {
			usernameText.text = _gameMeta.owner.userName;
		} else {
			usernameText.text = string.Empty;
		}
		if(_gameMeta.heroChoice == GarvaRio.CharacterOption.Boba) {
			heroThumb.DisplayBobaWithoutHisStupidAntenna();
		} else {
			heroThumb.DisplayHeroAvatar(_gameMeta.heroChoice, _gameMeta.locale);
		}
	}
}
