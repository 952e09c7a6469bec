/*
 * Shows or hides a dimming overlay on one grid cell by tweening the scale of uiImageDimmer to 1 or
 * to 0 over duration with the chosen ease, after an optional delay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GameBuilder
{
    [RequireComponent(typeof(Image))]
    public class DimmingTile : MonoBehaviour
    {
        [HideInInspector] public RectTransform rect;

        [Header("State Tracking")] 
        public bool isDim = false;

        [Header("Dimming")] 
        public Image uiImageDimmer;
        public float duration;
        public Ease ease = Ease.Linear;
        
        private void Awake()
        {
            rect = transform as RectTransform;
        }

        public void DeActivateDim(float delay = 0)
        {
            // isDim changes at once, before the tween finishes, so it records the requested state
            // rather than what is on screen.
            isDim = false;
            uiImageDimmer.rectTransform.DOScale(0, duration).SetDelay(delay).SetEase(ease).Play();
        }

        public void ActivateDim(float delay = 0)
        {
            isDim = true;
            uiImageDimmer.rectTransform.DOScale(1, duration).SetEase(ease).SetDelay(delay).Play();
        }
    }
}
