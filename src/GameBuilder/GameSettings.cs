// The open game's settings panel on the builder's map screen: its title and hero; its buttons switch to their screens.
using GarvaRio;
using TMPro;
using UnityEngine;

namespace GameBuilder
{
    public class GameSettings : MonoBehaviour
    {
        public TextMeshProUGUI uiTitle;
        public HeroThumbnail heroThumb;

        public void Init(Game game)
        {
            uiTitle.SetText(game.title);
            heroThumb.DisplayHeroAvatar(game.heroChoice, game.locale);
        }

        public void Show()
        {
            transform.localScale = Vector3.one;
        }

        public void Hide()
        {
            transform.localScale = Vector3.zero;
        }
    }
}
