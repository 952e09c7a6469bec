using System.Collections;
using UnityEngine;

namespace GarvaRio
{
    public class Lerpable {
        /// <summary>
        /// Coroutine that moves rect from its current anchored position to end over time
        /// seconds, then calls onComplete. If time is zero or less the loop never runs, the rect
        /// is set to end and onComplete is called at once.
        /// </summary>
        public IEnumerator Lerp(RectTransform rect, Vector2 end, float time, System.Action onComplete=null) {
            float elapsedTime = 0f;
            Vector2 start = rect.anchoredPosition;

            while (elapsedTime < time) {
                // The fraction stays below 1 inside the loop, e.g. 0.25 s into 1 s gives a point a
                // quarter of the way.
                rect.anchoredPosition = Vector2.Lerp(start, end, (elapsedTime / time));
                elapsedTime += Time.deltaTime;
                yield return null;
            }
            rect.anchoredPosition = end;
            if (onComplete != null) { onComplete(); }
        }
    }
}
