// A hero button in the builder's hero picker: a click raises the hero and its mode switch's next mode.
using GarvaRio;
using UnityEngine;

namespace GameBuilder
{
    [RequireComponent(typeof(UIButton))]
    public class CharacterChoice : MonoBehaviour
    {
        public delegate void HandleSelect(CharacterOption choice, Mode mode);
        public event HandleSelect OnSelect;

        public HeroThumbnail thumb;
        public CharacterOption choice;
        public ModeSwitchAction modeSwitch;

        void Start()
        {
            GetComponent<UIButton>().OnClick += handleClick;
        }

        void OnDestroy()
        {
            GetComponent<UIButton>().OnClick -= handleClick;
        }

        private void handleClick()
        {
            if (OnSelect != null)
                OnSelect(choice, modeSwitch.mode);
        }
    }
}
