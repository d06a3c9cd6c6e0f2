/*
 * Draws one chat or guess row sent by the user. SetData picks the text and the icon from the event
 * type, rebuilds the text layout to read its height, and writes that height back into the row's
 * cellSize. EventViewController reads that value on its next reload.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class UserChatCellView : EventBaseCellView
{
	private static string _logClass;
	
	public Image profilePic;
	public Sprite defaultSprite;
	public Text eventText;
	public GameObject background;
	public RectTransform textRectTransform;
	public RectOffset textBuffer;

	private EventData.UserEventCellData _rowData;

	public override void SetData(EventData data)
	{
		_logClass = GetType().Name;
		base.SetData(data);
		
		_rowData = data as EventData.UserEventCellData;

		eventText.text = DetermineEventText(_rowData);
		SelectEventIcon(_rowData);
		
		// Height comes from the text rect once it is laid out for the new text; padding is added
		// only when the text has height, so an empty row stays at zero.
		LayoutRebuilder.ForceRebuildLayoutImmediate(textRectTransform);
		float height = textRectTransform.sizeDelta.y;
		if (height > 0)
		{
			height += textBuffer.top + textBuffer.bottom;
		}
		// The height is written into the shared data model, not into this view, so the
		// controller's next GetCellViewSize call returns it for this row.
		data.cellSize = height;
		base.SetData(data);
	}

	/// <summary>
	/// Called when the cell becomes inactive, so a reused cell does not keep showing the previous
	/// row's picture.
	/// </summary>
	public void ClearImage()
	{
		profilePic.sprite = defaultSprite;
	}

	/// <summary>
	/// A chat row loads the remote picture from imageUrl, a guess row loads the local guess icon,
	/// and any other type logs a warning and loads the app icon.
	/// </summary>
	private void SelectEventIcon(EventData.UserEventCellData data)
	{
		switch (data.@event.type)
		{
			case "chat":
				MonoSingleton<ImageLoader>.Instance.StartLoadRemoteImageIntoImageView(profilePic,data.imageUrl);
				break;
			case "guess":
				MonoSingleton<ImageLoader>.Instance.StartLoadLocalResourceImageIntoImageView(profilePic, GFConstants.guessIconPath);
				break;
			default:
				MonoSingleton<Logger>.Instance.LogWarning(_logClass, "Unrecognizable event type");
				MonoSingleton<ImageLoader>.Instance.StartLoadLocalResourceImageIntoImageView(profilePic, GFConstants.GuessFriendsIconPath);
				break;
		}
	}
	
	private string DetermineEventText(EventData.UserEventCellData data)
	{
		switch (data.@event.type)
		{
			case "chat":
				return data.@event.chat;
			case "guess":
				return BuildGuessEventText(data);
			default:
				MonoSingleton<Logger>.Instance.LogError(_logClass, "Unrecognizable event type");
				return "error";
		}
	}
	
	/// <summary>
	/// The guess string is parsed with long.Parse for every candidate, so a non-numeric guess
	/// throws. If several candidates share the id, the last one wins; with no match the text uses
	/// "Default".
	/// </summary>
	private string BuildGuessEventText(EventData.UserEventCellData data)
	{
		if(data.@event.type.Equals("guess"))
		{
			string candidateName = "Default";
			foreach (GFNode.CandidateNode candidate in MonoSingleton<MatchStateMachine>.Instance.CandidatesList)
			{
				if(candidate.id.Equals(long.Parse(data.@event.guess)))
				{
					candidateName = candidate.name;
				}
			}
			return string.Format("Guessed Dat It Is {0}!",candidateName);
		}
		else
		{
			string notGuessText = "Not a Guess Event";
			MonoSingleton<Logger>.Instance.LogError(_logClass, "BuildGuessEventText#: "+notGuessText);
			return "Not a Guess Event";
		}
	}
}
