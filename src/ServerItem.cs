/*
 * Represents one cell of a recycled grid list. Awake caches its image, child text and 2D collider,
 * and the cell shows either a title or a row number. When its trigger is entered, it adds its row
 * to the controller's rowsToShift. The controller's next Update then moves that row to the end and
 * raises its number.
 */
using UnityEngine;
using UnityEngine.UI;
using GarvaRio;

[RequireComponent(typeof(Image))]
public class ServerItem : MonoBehaviour
{
    #region Variables (private)
    int _row;
    #endregion

    #region Variables (public)
    [HideInInspector] public ServerScrollController scrollController;
    [HideInInspector] public RectTransform rect;
    [HideInInspector] public Image uiImage;
    [HideInInspector] public Text uiText;
    [System.NonSerialized] public BoxCollider2D bc2d;
    #endregion

    #region Unity
    private void Awake()
    {
        rect = transform as RectTransform;
        uiImage = GetComponent<Image>();
        uiText = GetComponentInChildren<Text>();
        bc2d = GetComponent<BoxCollider2D>();
    }
    #endregion

    #region Methods (public)

    // called as the scroll controller creates this server item
    public void Init(ServerScrollController scrollController, int row)
    {
        this.scrollController = scrollController;
        _row = row;
    }

    public void SetData(string title, Color color)
    {
        uiText.text = title;
        uiText.color = Color.black;
        uiImage.color = color;
    }

    // increments the value in the item (used as the direct number value, does not support large integers).
    public void Increment(int num, int row)
    {
        // Precondition: the text must be a number, as CreateItem(int, Color) sets it; after
        // SetLoadingState or a game title, int.Parse throws.
        uiText.text = (int.Parse(uiText.text) + num).ToString();
        _row = row;
    }

    public void SetLoadingState()
    {
        uiText.text = "LOADING...";
        uiText.color = Color.white;
        uiImage.color = Color.gray;
    }

    public bool isCollider;

    #endregion
    /// <summary>
    /// Only a row's first item has isCollider set, so that item switches its collider off here
    /// until Update re-enables it after the move.
    /// </summary>
    void OnTriggerEnter2D(Collider2D scrollCollider)
    {
        scrollController.rowsToShift.Add(_row);

        if (isCollider)
        {
            bc2d.enabled = false;
        }
    }

}
