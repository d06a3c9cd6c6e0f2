/*
 * Draws one question row sent by the user: it shows the question text and colours the row from the
 * answer. SetData clears answerText first, so an unanswered question shows no answer text.
 */
using UnityEngine;
using UnityEngine.UI;
public class UserQuestionCellView : EventBaseCellView 
{
	private static string _logClass;
	
	public Text questionText;
	public Text answerText;
	public GameObject background;
	
	private EventData.UserQuestionCellData _rowData;

	public override void SetData(EventData data)
	{
		_logClass = GetType().Name;
		base.SetData(data);

		_rowData = data as EventData.UserQuestionCellData;
		questionText.text = _rowData.@event.question;
		answerText.text = string.Empty;
		DisplayAnswer(_rowData.@event.answer);
	}
	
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
			return notGuessText;
		}
	}

	/// <summary>
	/// The answer is lowercased and "yes" is checked before "no", so an answer containing both
	/// counts as yes. Any answer containing the letters "no", such as "nope", takes the red branch.
	/// Example: "yes" gives a green background, white question text and answerText "Yes!" built
	/// from the original answer.
	/// </summary>
	private void DisplayAnswer(string answer)
	{
		answer = answer.ToLower();
		if (answer.Contains("yes"))
		{
			var fontColor = new Color32(255, 255, 255, 255);
			questionText.color = fontColor;
			
			var bgColor = new Color32(60, 193, 0, 255);
			background.GetComponent<Image>().color = bgColor;
			
			answerText.text = StringUtil.FirstLetterToUpper(_rowData.@event.answer)+"!";
		}
		else if(answer.Contains("no"))
		{
			var fontColor = new Color32(255, 255, 255, 255);
			questionText.color = fontColor;
		
			var bgColor = new Color32(244, 43, 23, 255);
			background.GetComponent<Image>().color = bgColor;
			
			answerText.text = StringUtil.FirstLetterToUpper(_rowData.@event.answer)+"!";
		}
		else
		{
			var bgColor = new Color32(255, 255, 255, 255);
			background.GetComponent<Image>().color = bgColor;
			
			var fontColor = new Color32(0, 0, 0, 102);
			questionText.color = fontColor;
		}
	}
}
