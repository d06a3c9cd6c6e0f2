/*
 * Shows one row in a match event list: a question the opponent asked and its answer. SetData casts
 * the generic EventData to the question subtype and keeps it in _rowData. It then fills the
 * question and header texts and passes the answer to SetAnswerColor, which tints the background
 * and, for yes or no answers, writes the answer text from _rowData.
 */
using UnityEngine;
using UnityEngine.UI;

public class OppQuestionCellView : EventBaseCellView
{
    public Text questionText;
    public Text answerText;
    public Text oppNameText;
    public GameObject background;

    private EventData.OppQuestionCellData _rowData;

    public override void SetData(EventData data)
    {
        base.SetData(data);
        _rowData = data as EventData.OppQuestionCellData;
        questionText.text = _rowData.@event.question;
        // Cleared first because SetAnswerColor writes answer text only for yes or no answers, so a
        // reused cell would otherwise keep an earlier answer.
        answerText.text = string.Empty;

        SetAnswerColor(_rowData.@event.answer);

        oppNameText.text = (MatchStateMachine.GetOpponentGFName(MatchStateMachine.Instance.Match)) + " asked";
    }

    private string BuildGuessEventText(EventData.OppEventCellData data)
    {
        string guess = "Default";

        foreach (GFNode.CandidateNode candidate in MatchStateMachine.Instance.CandidatesList)
        {
            if (candidate.id.Equals(long.Parse(data.@event.guess)))
            {
                guess = candidate.name;
            }
        }


        return "Guessed Dat It Is " + guess + "!";
    }

    private void SetAnswerColor(string answer)
    {
        string lowerAnswer = answer.ToLower();

        // Matching is by substring on the lowercased answer, and yes is tested first, so an answer
        // such as "yes, not sure" takes the yes color.
        if (lowerAnswer.Contains("yes"))
        {
            Color32 yes = new Color32(60, 193, 000, 255);
            background.GetComponent<Image>().color = yes;
            answerText.text = StringUtil.FirstLetterToUpper(_rowData.@event.answer) + "!";
        }
        else if (lowerAnswer.Contains("no"))
        {
            Color32 no = new Color32(244, 43, 23, 255);
            background.GetComponent<Image>().color = no;
            answerText.text = StringUtil.FirstLetterToUpper(_rowData.@event.answer) + "!";
        }
        else
        {
            Color32 none = new Color32(45, 144, 255, 255);
            background.GetComponent<Image>().color = none;
        }
    }
}
