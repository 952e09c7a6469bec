// The base of a games list: rows of game cells in an EnhancedScroller over a list of game metas.
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using GarvaRio;
using UnityEngine;

public abstract class Library : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller scroller;
    /// <summary>
    /// One row: its game cells give the games per row, its height the row size.
    /// </summary>
    public CellViewRow cellViewPrefab;

    protected SmallList<GameMeta> _data = new SmallList<GameMeta>();

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
        scroller.Delegate = this;
    }

    public void RefreshScoller()
    {
        scroller.ReloadData();
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        int perRow = cellViewPrefab.rowCellViews.Length;
        return (_data.Count + perRow - 1) / perRow;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return ((RectTransform)cellViewPrefab.transform).sizeDelta.y;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        var row = scroller.GetCellView(cellViewPrefab) as CellViewRow;
        row.SetData(_data, dataIndex * cellViewPrefab.rowCellViews.Length);
        return row;
    }
}
