/*
 * Caches the item's RectTransform for the scroller and rescales its hideable children. The
 * children are switched off once the applied horizontal scale turns negative, and back on at zero
 * or more.
 */
using UnityEngine;

public class CarouselScrollItem : MonoBehaviour
{
    [HideInInspector]
    public RectTransform rectTransform;
    public GameObject[] hideableItems;

    public virtual void Awake()
    {
        // Null when the object carries a plain Transform rather than a RectTransform.
        rectTransform = transform as RectTransform;  
    }

    public void scaleHideableItems(Vector3 dynamicScale)
    {
        if (hideableItems != null)
        {
            for (int i = 0; i < hideableItems.Length; i++)
            {
                hideableItems[i].transform.localScale = dynamicScale;
                if (hideableItems[0].transform.localScale.x >= 0)
                {
                    hideableItems[i].SetActive(true);
                }
                else
                {
                    hideableItems[i].SetActive(false);
                }
            }
        }
    }
}
