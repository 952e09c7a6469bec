/*
 * Pairs a UIButton with a Next or Previous tag for paging controls.
 */
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class PageButton : MonoBehaviour
{
    public PageButtonType type;
    public UIButton button;

    public enum PageButtonType
    {
        Next,
        Previous
    }
  
}
