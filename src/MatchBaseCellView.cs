/*
 * Base scroller cell that keeps the match row data handed to SetData, for subclasses to read.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class MatchBaseCellView : EnhancedScrollerCellView {
  protected MatchData _data;

  public virtual void SetData(MatchData data) { _data = data; }
}
