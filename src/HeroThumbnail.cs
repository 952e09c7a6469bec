/*
 * Shows a hero avatar in the attached Image, taking sprites from AssetManager. They are looked up
 * by character and locale, either given directly or read from a Game, or a fixed alternate sprite
 * is used.
 */
using GarvaRio;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class HeroThumbnail : MonoBehaviour {
	Image _heroAvatar;

	void Awake()
	{
		_heroAvatar = GetComponent<Image>();
    }

	public void DisplayHeroAvatar(CharacterOption heroChoice, Locale locale) {
		_heroAvatar.sprite = AssetManager.Instance.characterSprites[heroChoice].Lookup(locale);
		// Each method resizes the Image to the new sprite's pixel size.
		_heroAvatar.SetNativeSize();
	}

	public void UpdateSprite(Game game) {
		_heroAvatar.sprite = AssetManager.Instance.characterSprites[game.heroChoice].Lookup(game.locale);
		_heroAvatar.SetNativeSize();
	}

	public void DisplayBobaWithoutHisStupidAntenna() {
		_heroAvatar.sprite = AssetManager.Instance.bobaWithoutHisStupidAntenna;
		_heroAvatar.SetNativeSize();
	}

}
