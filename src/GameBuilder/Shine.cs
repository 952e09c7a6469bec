// The highlight over the selected room on the builder's map: follows the tile and pulses while animating.
using UnityEngine;
using UnityEngine.UI;

namespace GameBuilder
{
    public class Shine : MonoBehaviour
    {
        [HideInInspector]
        public RectTransform rect;
        /// <summary>
        /// The shine's parent, kept drawn above the map's overlays.
        /// </summary>
        public Transform container;
        public Image image;
        public float pulseSpeed = 1f;
        [HideInInspector]
        public bool shouldAnimate;

        void Awake()
        {
            rect = transform as RectTransform;
        }

        public void Move(MapTile tile)
        {
            rect.anchoredPosition = tile.rect.anchoredPosition;
        }

        void Update()
        {
            rect.localScale = shouldAnimate ? Vector3.one : Vector3.zero;
            if (shouldAnimate && image != null)
            {
                Color c = image.color;
                c.a = Mathf.PingPong(Time.time * pulseSpeed, 1f);
                image.color = c;
            }
        }
    }
}
