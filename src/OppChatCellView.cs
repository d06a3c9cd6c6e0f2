/*
 * Fills one row for an event the opponent made, a chat message or a guess, and measures the row's
 * height. SetData sets the text, picks an icon by event type, then forces a layout pass on the
 * text rect and stores the padded height in the data's cellSize. Guess rows turn the guessed id
 * into a candidate name from the match state machine.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class OppChatCellView : EventBaseCellView {
  private static string _logClass;

  public Image profilePic;

  public Sprite defaultSprite;

  public Text eventText;

  public RectTransform textRectTransform;

  public RectOffset textBuffer;

  private EventData.OppEventCellData _rowData;

  /// <summary>
  /// Order matters: the text is set before the layout rebuild, since the measured height depends on
  /// it.
  /// </summary>
  public override void SetData(EventData data) {
    _logClass = GetType().Name;

    base.SetData(data);
    // The data must be an OppEventCellData; other types give null and the calls below throw.
    _rowData = data as EventData.OppEventCellData;

    eventText.text = DetermineEventText(_rowData);
    SelectEventIcon(_rowData);

    {
      // Height is taken from the text rect once it is laid out for the new text. Padding is added
      // only when the text has height, e.g. 40 with top 10 and bottom 10 gives 60, while 0 stays 0.
      LayoutRebuilder.ForceRebuildLayoutImmediate(textRectTransform);
      float height = textRectTransform.sizeDelta.y;
      if (height > 0) {
        height += textBuffer.top + textBuffer.bottom;
      }

      // The height is written onto the shared row data, not kept in the view.
      data.cellSize = height;
    }
  }

  public void ClearImage() { profilePic.sprite = defaultSprite; }

  /// <summary>
  /// Chat rows load the row's remote picture, guess rows a local guess icon; any other type logs a
  /// warning and shows a different local icon.
  /// </summary>
  private void SelectEventIcon(EventData.OppEventCellData data) {
    switch (data.@event.type) {
    case GFConstants.MatchEventTypes.chat:
      ImageLoader.Instance.StartLoadRemoteImageIntoImageView(profilePic,
                                                             data._imageUrl);

      break;
    case GFConstants.MatchEventTypes.guess:
      ImageLoader.Instance.StartLoadLocalResourceImageIntoImageView(
          profilePic, GFConstants.guessIconPath);

      break;
    default:
      Logger.Instance.LogWarning(_logClass, "Unrecognizable event type");
      ImageLoader.Instance.StartLoadLocalResourceImageIntoImageView(
          profilePic, GFConstants.GuessFriendsIconPath);

      break;
    }
  }

  /// <summary>
  /// Chat rows show the chat text as it is; an unknown type logs an error and shows "error".
  /// </summary>
  private string DetermineEventText(EventData.OppEventCellData data) {
    string text;

    switch (data.@event.type) {
    case GFConstants.MatchEventTypes.chat:
      text = data.@event.chat;
      break;
    case GFConstants.MatchEventTypes.guess:
      text = BuildGuessEventText(data);
      break;
    default:
      Logger.Instance.LogError(_logClass, "Unrecognizable event type");
      text = "error";
      break;
    }

    return text;
  }

  /// <summary>
  /// Scans every candidate and keeps the last whose id equals the guess, so duplicates resolve to
  /// the last; with no match the name stays "Default".
  /// </summary>
  private string BuildGuessEventText(EventData.OppEventCellData data) {
    string message = "Default";

    foreach (var candidate in MatchStateMachine.Instance.CandidatesList) {
      // long.Parse runs once per candidate and throws if the guess string is not a number.
      if (candidate.id.Equals(long.Parse(data.@event.guess))) {
        message = candidate.name;
      }
    }

    return string.Format("Guessed Dat It Is {0}!", message);
  }
}
