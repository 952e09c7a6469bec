/*
 * Shows player health as a row of heart objects, filled from the left up to _currentIndex. Awake
 * hides every heart and caches its HeartFill. Init reveals the first strength hearts. Decrement
 * and Increment move the index down or up one heart at a time with untweened fills. Reset restores
 * all fills before calling Init again.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerHealth : MonoBehaviour
{
    [HideInInspector]
    public RectTransform       rect;
    [Header("Wire Deps")]
    public RectTransform[]  heartRects;
    [Header("Debug")]
    public bool                 test;
    public int                  testStrength;
    public int                  testDecrementAmount = 1;    

    private HeartFill[]         _hearts;
    /// <summary>
    /// Holds -1 when no heart is filled, for example after Init(0) or after every heart has been
    /// removed.
    /// </summary>
    private int                 _currentIndex;            // aka last drawn index

    private void Awake()
    {
        rect = transform as RectTransform;
        refreshHeartRects();
    }
    private void Start()
    {
        if (test)
        {
            Debug.Log("<color=yellow>Hey stupid, Player Health is set to TEST</color>");
            Init(testStrength);
        }
    }

    public void Init(int strength)
    {
        // Strength is capped at the number of wired hearts, e.g. 10 with 8 rects becomes 8 and
        // sets the index to 7.
        if (strength > heartRects.Length)
        {
            Debug.Log($"WARNING : Player Strength is set to {strength} (must be no greater than 8). We\'ll fix this for you bro.");
            strength = heartRects.Length;
        }

        _currentIndex = strength - 1;       // We start at 0-index, so a strength of 3 will set currentIndex to 2 (to accomodate underflow catch when decrementing
        
        for (int i = 0; i < strength; i++)
        {
            heartRects[i].gameObject.SetActive(true);
        }
    }

    public void Reset(int strength)
    {
        refreshHeartRects();

        for (int i = 0; i < _hearts.Length; i++)
        {
            _hearts[i].Reset();
        }

        Init(strength);
    }

    public void Decrement(int amount)
    {
        if (_currentIndex < 0)
            return;

        for (int i = 0; i < amount; i++)
        {
            // Stops early once the index drops below zero, so an amount larger than the hearts
            // left empties them without indexing out of range; e.g. index 1 with amount 3 empties
            // hearts 1 and 0, then returns.
            _hearts[_currentIndex].RemoveHealthNoTween();
            _currentIndex--;

            if (_currentIndex < 0)
                return;
        }
    }

    public void Increment(int amount)
    {
        if (_currentIndex == _hearts.Length - 1)       // If max hearts are revealed
          return;

        for (int i = 0; i < amount; i++)
        {
            _currentIndex++;
            _hearts[_currentIndex].AddHealthNoTween();

            if (_currentIndex == _hearts.Length - 1)       // If max hearts are revealed
                return;
        }
    }

    private void refreshHeartRects()
    {
        rect = transform as RectTransform;
        _hearts = new HeartFill[heartRects.Length];

        for (int i = 0; i < heartRects.Length; i++)
        {
            var heartRect = heartRects[i];
            _hearts[i] = heartRect.GetComponentInChildren<HeartFill>(true);
            heartRect.gameObject.SetActive(false);
        }
    }
}
