/*
 * Row payloads for an event list: each nested subclass carries one event node for one kind of row,
 * and every row shares cellSize.
 */
using UnityEngine;

public class EventData {
  /// <summary>
  /// Row height in layout units; OppChatCellView.SetData writes it after measuring its text.
  /// </summary>
  public float cellSize;

  public class UserEventCellData : EventData {
    public string imageUrl;
    public GFNode.EventNode @event;
  }

  public class OppEventCellData : EventData {
    public string _imageUrl;
    public GFNode.EventNode @event;
  }

  public class UserQuestionCellData : EventData {
    public GFNode.EventNode @event;
  }

  public class OppQuestionCellData : EventData {
    public GFNode.EventNode @event;
  }
}
