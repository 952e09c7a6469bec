/*
 * Fills one scroller row, handing each of its slots one GameMeta from the list, counting up from
 * startingIndex.
 */
using System.Diagnostics;
using UnityEngine;
using GarvaRio;
using EnhancedUI.EnhancedScroller;
using BestHTTP;
using TMPro;

using Debug = UnityEngine.Debug;
using EnhancedUI;

public class CellViewRow : EnhancedScrollerCellView
{
	public GameBuilder.GameLibraryItem[]  rowCellViews;

	public void SetData(SmallList<GameMeta> data, int startingIndex)
	{
        for (var i = 0; i < rowCellViews.Length; i++)
        {
            // Slots past the end of the list get null, which clears them.
            GameMeta cellData = startingIndex + i >= data.Count ? null : data[startingIndex + i];
            rowCellViews[i].SetData(cellData);
        }
    }

}
