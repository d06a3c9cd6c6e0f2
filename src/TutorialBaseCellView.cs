/*
 * Base scroller cell that keeps the TutorialData last passed to SetData.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class TutorialBaseCellView : EnhancedScrollerCellView
{
    protected TutorialData _data;

    public virtual void SetData(TutorialData data)
    {
        _data = data;
    }
}
