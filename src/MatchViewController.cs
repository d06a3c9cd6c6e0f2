using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

/// <summary>
/// List of matches grouped under header rows; match rows are bound when they become visible.
/// </summary>
public class MatchViewController : MonoSingleton<MatchViewController>, IEnhancedScrollerDelegate
{
    private List<MatchData> _data;

    public EnhancedScroller myScroller;

    [SerializeField]
    private EnhancedScrollerCellView matchCellViewPrefab;
    [SerializeField]
    private EnhancedScrollerCellView headerCellViewPrefab;

    void Start () 
    {
        _data = new List<MatchData>();
        myScroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
        myScroller.Delegate = this;
        myScroller.ReloadData();
        MonoSingleton<MatchViewerUI>.Instance.SetScrollbarBaseSize();
    }

    public void LoadData(List<MatchData> matchCellViews)
    {
        // Appends rather than replaces; callers must call ClearScroller first to avoid duplicate
        // rows.
        _data.AddRange(matchCellViews);
        myScroller.ReloadData();
        MonoSingleton<MatchViewerUI>.Instance.SetScrollbarBaseSize();
    }

    public void ClearScroller()
    {
        _data.Clear();
        myScroller.ReloadData();
        MonoSingleton<MatchViewerUI>.Instance.SetScrollbarBaseSize();
    }

    public void IsAllowScrolling(bool scroll)
    {
        myScroller.ScrollRect.enabled = scroll;
    }

    public void RemoveMatchCell(long matchId)
    {
        // The placeholder is never in the list, so with no matching id the Remove call does
        // nothing. When several cells match, the last one is removed.
        var cellToRemove = new MatchData();
        foreach (var cell in _data)
        {
            if (cell is MatchData.MatchCellData)
            {
                var cellMatchId = (cell as MatchData.MatchCellData)._match.id;
                if (matchId.Equals(cellMatchId))
                {
                    cellToRemove = cell;
                }
            }
        }
        
        _data.Remove(cellToRemove);

        myScroller.ReloadData();
        MonoSingleton<MatchViewerUI>.Instance.SetScrollbarBaseSize();
    }

    #region EnhancedScroller Handlers

    /// <summary>
    /// This tells the scroller the number of rows to generate for the entire scroller.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell size</param>
    /// <returns>The known number of cells required by this controller. This value
    /// comes from the LoadData method of this controller.</returns>    
	public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }

    /// <summary>
    /// This sets the size for the given index in the list. Returns 120 for a match cell
    /// and 68.5 for a header.
    /// </summary>
    /// <param name="scroller">The scroller requesting cell size.</param>
    /// <param name="dataIndex">The dataIndex of the data model representing this cell.</param>
    /// <returns>The pixel size of the cell.</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        
        if (_data[dataIndex] is MatchData.MatchCellData)
        {
            // Fixed row heights: 120 for a match and 68.5 for a header. They must match the prefab
            // layouts.
            return 120f;
        }
        return 68.5f;
    }

    /// <summary>
    /// This generates the individual cell views of scrollers that will represent the given data model.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell view</param>
    /// <param name="dataIndex">The index of the data model that represents this cell value</param>
    /// <param name="cellIndex">The index of the cell requested</param>
    /// <returns>An EnhancedScrollerCellView to be given to the scroller for that point in the scroller content.</returns>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        MatchBaseCellView cellView;
        if (_data[dataIndex] is MatchData.MatchCellData)
        {
            cellView = scroller.GetCellView(matchCellViewPrefab) as MatchCellView;
            cellView.name = "[Match Cell] " + (_data[dataIndex] as MatchData.MatchCellData)._friendName;
        }
        else
        {
            cellView = scroller.GetCellView(headerCellViewPrefab) as MatchHeaderCellView;
            cellView.name = "[Header] " + (_data[dataIndex] as MatchData.MatchHeaderData)._matchType;
            // Headers bind here because the visibility callback only binds match cells.
            cellView.SetData(_data[dataIndex]);
        }

        return cellView;
    }

    /// <summary>
    /// This is the callback from the scroller's CellViewVisibilityChanged callback.
    /// When this fires the cells will be filled in with their data, but only if the cell is visible.
    /// </summary>
    /// <param name="cellView">The cell that changed visibility</param>
	private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
	{
	    var matchCellView = cellView as MatchCellView;
		if (matchCellView != null)
		{
			if (cellView.active)
		    {
                matchCellView.SetData(_data[cellView.dataIndex]);
                
		    }
			else
			{
                // Reused views drop their picture when hidden so a stale image does not flash.
                matchCellView.ClearImage();
			}
		}
	}
	#endregion
}
