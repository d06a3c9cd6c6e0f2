/*
 * Base scroller cell that keeps the event row data handed to SetData, for subclasses to read.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class EventBaseCellView : EnhancedScrollerCellView {
  protected EventData _data;

  public virtual void SetData(EventData data) { _data = data; }
}
