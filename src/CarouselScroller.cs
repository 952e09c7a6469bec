using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/*
 * ========================
 * CAROUSEL SCROLLER [v3.0]
 * ========================
 * UI handling - Scroll rect that used for carousel type button/ui manipulations.
 * Requires CarouselScrollItem component needed for all managed buttons
 */
public class CarouselScroller : MonoBehaviour
{
    public RectTransform scrollPanel;              // horizontal scroll panel
    public List<CarouselScrollItem> bttn;          // carousel scroll items
    public RectTransform centerToCompare;          // center point of scroll rect
    private float[] _distanceToCenter;                  // buttons distance to center
    private float[] _distanceReposition;                // distance to determine items position (w.r.t reposition threshold)
    [SerializeField]
    private float _repositionThreshold;
    private bool _isDragging = false;                   // dragging?
    private int _distanceBetweenButtons;                // distance between buttons
    private int _minButtonNumber;                       // button element number w/ min. distance from center
    private int _buttonLength;                          // # of buttons
    private float _lerpSpeed = 10f;                     // lerp speed
    private bool _targetIsNearestButton = true;

    public bool scaleToFitDifferentAspectRatios = false;
    public bool shouldStaySameSize;
    

    /// <summary>
    /// Call before Update runs; the arrays are sized from bttn.Count here, so adding items later
    /// would overrun them.
    /// </summary>
    public void Init()
    {
        // Init UI element lengths
        _buttonLength = bttn.Count;

        // Establish reposition threshold
        if (_repositionThreshold == 0)
            _repositionThreshold = _buttonLength * 2.5f;

        // Initialize list arrays by length
        _distanceToCenter   = new float[_buttonLength];
        _distanceReposition = new float[_buttonLength];

        // Calculate distance between buttons
        _distanceBetweenButtons = 0;
        // Spacing comes from the first two items and is truncated to an int; with one item it is 0
        // and items never wrap.
        if (bttn.Count > 1)
            _distanceBetweenButtons = (int)Mathf.Abs(bttn[1].GetComponent<RectTransform>().anchoredPosition.x - bttn[0].GetComponent<RectTransform>().anchoredPosition.x);

        // If scaling to different aspect ratios, calculate the local scale
        if (scaleToFitDifferentAspectRatios)
            EstablishScrollRectScale();
    }


    void Update()
    {
        // Must have buttons to manipulate
        if (bttn.Count == 0)
            return;

        // Get distances from each button element to the 'center' distance
        for (int i = 0; i < bttn.Count; i++)
        {
            // Measured in world x, while the wrap shift below is in anchored units, one full loop
            // of count times spacing.
            _distanceReposition[i] = centerToCompare.position.x - bttn[i].rectTransform.position.x;
            _distanceToCenter[i] = Mathf.Abs(_distanceReposition[i]);

            // Reposition greater than 'reposition threshold'
            if (_distanceReposition[i] > _repositionThreshold)
            {
                bttn[i].rectTransform.anchoredPosition = new Vector2(bttn[i].rectTransform.anchoredPosition.x + _buttonLength * _distanceBetweenButtons, bttn[i].rectTransform.anchoredPosition.y);
            }

            // Reposition lesser than 'reposition threshold'
            if (_distanceReposition[i] < -_repositionThreshold)
            {
                bttn[i].rectTransform.anchoredPosition = new Vector2(bttn[i].rectTransform.anchoredPosition.x - _buttonLength * _distanceBetweenButtons, bttn[i].rectTransform.anchoredPosition.y);
            }


            
            if (!shouldStaySameSize)
            {
                // Rescale based on distance (arbitrary)
                bttn[i].transform.localScale = new Vector3(1 - _distanceToCenter[i] / 20, 1 - _distanceToCenter[i] / 20, 1);
            }





            // Hide/Show the arrow position purely based on the scale of the scalable
            if (bttn[i].transform.localScale.x < .3f)
                bttn[i].gameObject.SetActive(false);
            else
                bttn[i].gameObject.SetActive(true);

            Vector3 dynamicScale = new Vector3(1 - _distanceToCenter[i] / 3, 1 - _distanceToCenter[i] / 3, 1);
            bttn[i].scaleHideableItems(dynamicScale);
        }

        // Get MIN distance 
        if (_targetIsNearestButton)
        {
            // On ties the last matching index wins.
            float minDistance = Mathf.Min(_distanceToCenter);

            // Get element number to easily locate in array
            for (int i = 0; i < bttn.Count; i++)
            {
                if (minDistance == _distanceToCenter[i])
                {
                    _minButtonNumber = i;
                }
            }
        }

        // Lin Lerp towards the optimal button
        if (!_isDragging)
        {
            // Moves the panel so the target item lands at the centre; this only works while the
            // panel parent matches the items' anchored frame.
            LerpToButton(-bttn[_minButtonNumber].rectTransform.anchoredPosition.x);
        }
    }

    public void LerpToButton(float position)
    {
        // Frame-rate-dependent easing: each frame covers deltaTime times 10 of the remaining gap,
        // for example about 17% at 60 fps.
        float newPositionX = Mathf.Lerp(scrollPanel.anchoredPosition.x, position, Time.deltaTime * _lerpSpeed);
        Vector2 newPosition = new Vector2(newPositionX, scrollPanel.anchoredPosition.y);

        scrollPanel.anchoredPosition = newPosition;
    }

    public void StartDrag()
    {
        _isDragging = true;
        _targetIsNearestButton = true;
    }
    public void EndDrag()
    {
        _isDragging = false;
    }

    /// <summary>
    /// Overrides nearest-item snapping until the next StartDrag; no index bounds check.
    /// </summary>
    public void GoToButton(int buttonIndex)
    {
        _targetIsNearestButton = false;
        _minButtonNumber = buttonIndex;
    }


    // Different aspect ratios requires different layouts, resizing the scroll view gives a cohesive look
    public void EstablishScrollRectScale()
    {
        float designAspectRatio = 1.33333f;
        float cameraAspectRatio = Camera.main.aspect;
        // For example, at 16:9 (1.778) this gives 0.75 + 0.33 = 1.08; z scale is set to 0.
        float newLocalScale = designAspectRatio / cameraAspectRatio + 0.33f;

        this.transform.localScale = new Vector3(newLocalScale, newLocalScale, 0);
    }

    /// <summary>
    /// Compares squared distances to skip the square root; returns null for an empty list.
    /// </summary>
    public CarouselScrollItem GetItemClosestToCenter(List<CarouselScrollItem> items)
    {
        CarouselScrollItem closestItem = null;
        float closestDistanceSqr = Mathf.Infinity;
        Vector3 center = this.transform.position;

        foreach (CarouselScrollItem item in items)
        {
            Vector3 directionToTarget = (item.transform.position - center);
            float distanceSqrToTarget = directionToTarget.sqrMagnitude;
            if (distanceSqrToTarget < closestDistanceSqr)
            {
                closestDistanceSqr = distanceSqrToTarget;
                closestItem = item;
            }
        }

        return closestItem;
    }
}
