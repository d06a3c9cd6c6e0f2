// Stand-in for the EnhancedScroller package's delegate interface and callback types: what a
// controller gives the scroller (count, sizes, views) and what the scroller reports back.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);

        /// <summary>The size of a cell along the scroll direction, in pixels.</summary>
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

        /// <summary>A view for the cell, normally from scroller.GetCellView(prefab).</summary>
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    /// <summary>A view was shown (cellView.active true) or put away (false).</summary>
    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

    /// <summary>The position changed; val is the normalized position, as a ScrollRect gives it.</summary>
    public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);

    public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex);

    public delegate void ScrollerTweeningChangedDelegate(EnhancedScroller scroller, bool tweening);
}
