// Shrinks the hero picker's button containers on screens narrower than the layout's aspect.
using UnityEngine;

namespace GameBuilder
{
    public class ScaleForAspect : MonoBehaviour
    {
        public static ScaleForAspect Instance;

        public RectTransform[] characterButtonContainers;
        /// <summary>
        /// Width over height that the layout was made for.
        /// </summary>
        public float referenceAspect = 16f / 9f;

        void Awake()
        {
            Instance = this;
        }

        public void ScaleCharacterButtonContainers()
        {
            float scale = Mathf.Min(1f, (float)Screen.width / Screen.height / referenceAspect);
            foreach (RectTransform container in characterButtonContainers)
                container.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
