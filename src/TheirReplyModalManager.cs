using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Modal with the opponent's answer to the user's last question.
/// </summary>
public class TheirReplyModalManager : MonoSingleton<TheirReplyModalManager>
{
	#region Declarations

	[SerializeField] private GameObject modal;
	[SerializeField] private Text titleText;
	[SerializeField] private Text questionText;
	[SerializeField] private Text answerText;
	[SerializeField] private Button closeButton;

	/// <summary>
	/// Raised with the open match when the modal is closed, before the answer counts as seen.
	/// </summary>
	public static event UnityAction<GFNode.MatchNode> AnswerPendingModalClosed;

	protected TheirReplyModalManager() { }

	#endregion

	#region LifeCycle

	void Start()
	{
		modal.SetActive(false);

		closeButton.onClick.RemoveAllListeners();
		closeButton.onClick.AddListener(ClosePanel);
	}

	#endregion

	#region Modal

	public void DisplayOpponentsAnswerModal(string title, string question, string answer)
	{
		titleText.text = title;
		questionText.text = question;
		answerText.text = answer;

		MonoSingleton<ScreenController>.Instance.OpenModal(modal);
	}

	/// <summary>
	/// Listeners still see LastAnswerSeen false, so the answer prompt can follow this modal.
	/// </summary>
	private void ClosePanel()
	{
		MonoSingleton<ScreenController>.Instance.CloseCurrentModal();

		if (AnswerPendingModalClosed != null)
		{
			AnswerPendingModalClosed(MonoSingleton<MatchStateMachine>.Instance.Match);
		}

		MatchStateMachine.LastAnswerSeen = true;
	}

	#endregion
}
