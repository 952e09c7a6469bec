/*
 * Builds a grid of numbered items and recycles whole rows as they scroll past a trigger. Start
 * makes five rows of five items, each row with one random color, and only the first item in each
 * row has its collider enabled. Items report their row into rowsToShift. Update then moves each
 * reported row to the end of the content, adds the row count to its numbers and grows the grid's
 * top padding.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GarvaRio;
using GarvaRio.Responses;
using System;

public class ServerScrollController : MonoBehaviour
{
    #region Variables (private)
    private bool _loadingGames;
    #endregion

    #region Variables (public)
    public RectTransform viewport;
    public RectTransform content;
    public GridLayoutGroup grid;
    public UnityEngine.Object itemPrefab;
    public Color[] colorOptions = new Color[5];
    public List<Game> games = new List<Game>(25);
    /// <summary>
    /// A jagged array that Start fills with five items per row; GetLength(0) is the row count,
    /// which is also the step added to each number.
    /// </summary>
    ServerItem[][] serverItems = new ServerItem[5][];
    [System.NonSerialized] public string gamesLimited;
    [System.NonSerialized] public string gamesFull = "v2/games?conditions={\"heroChoice\":{\"$lt\":4},\"published\":\"true\"}&populate=owner";
    #endregion
    int _limitCount = 20;
    /// <summary>
    /// gamesLimited ends with an empty skip value, so an offset must be appended to complete the
    /// query.
    /// </summary>
    private void Awake()
    {
        //To set the web request to the limit
        gamesLimited = "v2/games?conditions={\"heroChoice\":{\"$lt\":4},\"published\":\"true\"}&populate=owner" + "&limit=" + _limitCount.ToString() + "&skip=";
    }

    #region Unity

    void Start()
    {
        for (int i = 0; i < serverItems.GetLength(0); i++)
        {
            serverItems[i] = new ServerItem[5];
            // Integer Random.Range excludes the upper bound, so the index is always in range; an
            // empty colorOptions array makes this lookup throw.
            Color color = colorOptions[UnityEngine.Random.Range(0, colorOptions.Length)];
            for (int j = 0; j < serverItems[i].Length; j++)
            {
                serverItems[i][j] = CreateItem(i, color);
                // One collider per row is enough to detect the row, so the rest start disabled.
                if(j != 0)
                {
                    serverItems[i][j].bc2d.enabled = false;
                } else {
                    serverItems[i][j].bc2d.enabled = true;
                    serverItems[i][j].isCollider = true;
                }
            }
        }
        Utils.ScrollRect_FitContent_Vertical(content);
    }

    public HashSet<int> rowsToShift = new HashSet<int>();

    void Update()
    {
        // Rows queued since the last frame are handled together; with cellSize.y 100 and spacing.y
        // 10, two rows add 220 to the top padding below.
        if (rowsToShift.Count > 0)
        {
            foreach(int r in rowsToShift)
            {
                for(int i = 0; i < serverItems[r].Length; i++)
                {
                    serverItems[r][i].transform.SetAsLastSibling();
                    // Adding the row count keeps the numbers consecutive: with five rows, row 0
                    // showing 0 moves below row 4 and becomes 5.
                    serverItems[r][i].Increment(serverItems.GetLength(0), r);
                    if(serverItems[r][i].isCollider)
                    {
                        // Re-arms the row's trigger item, which disabled its own collider when it
                        // fired.
                        serverItems[r][i].bc2d.enabled = true;
                    }
                }
            }
            // The grid's top grows by the rows moved, so the rows left stay in place; otherwise the
            // next row moves up into the trigger and every row cycles on each step.
            grid.padding.top += rowsToShift.Count * (int)(grid.cellSize.y + grid.spacing.y);
            rowsToShift.Clear();
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Creates one item per game, all sharing one randomly chosen color.
    /// </summary>
    public ServerItem[] CreateItems(Game[] gamesArray)
    {

        Color color = colorOptions[UnityEngine.Random.Range(0, colorOptions.Length)];

        ServerItem[] newItems = new ServerItem[gamesArray.Length];

        for (int i = 0; i < gamesArray.Length; i++)
        {
            newItems[i] = CreateItem(gamesArray[i], color);
        }

        return newItems;
    }

    /// <summary>
    /// Unlike the row overload, this one does not call Init, so the item has no controller or row
    /// set.
    /// </summary>
    public ServerItem CreateItem(Game game, Color color)
    {
        // itemPrefab must be a GameObject asset; any other asset makes the as cast yield null.
        GameObject newObj = Instantiate(itemPrefab) as GameObject;
        newObj.transform.SetParent(content);
        // SetParent keeps world scale by default, so local scale is reset to one under the
        // content.
        newObj.transform.localScale = Vector3.one;

        ServerItem newItem = newObj.GetComponent<ServerItem>();

        newItem.SetData(game.title, color);

        return newItem;
    }

    public ServerItem CreateItem(int row, Color color)
    {
        GameObject newObj = Instantiate(itemPrefab) as GameObject;
        newObj.transform.SetParent(content);
        newObj.transform.localScale = Vector3.one;

        ServerItem newItem = newObj.GetComponent<ServerItem>();

        newItem.SetData(row.ToString(), color);
        newItem.Init(this, row);

        return newItem;
    }

    public void UpdateItems(int idx, Game[] game, Color color)
    {

    }

    #endregion
}
