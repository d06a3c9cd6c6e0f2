/*
 * Shows a yes/no modal that asks the user to answer the opponent's question. It fills the modal
 * with the candidate's name and remote picture, plus a title and text from the caller. Each button
 * runs the action the caller passed for it and then ClosePanel. ClosePanel closes the modal
 * through ScreenController and turns the chat button back on, since opening the prompt turned it
 * off.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AnswerThemModalManager : MonoSingleton<AnswerThemModalManager> {
	[SerializeField]
	private GameObject modal;

	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Text dialogText;

	[SerializeField]
	private Image dialogImage;

	[SerializeField]
	private Text candidateText;

	[SerializeField]
	private Button yesButton;

	[SerializeField]
	private Button noButton;

	[SerializeField]
	private GameObject answerPanel;

	void Start() {
		// Hidden at start; it appears only through ScreenController.OpenModal.
		modal.SetActive(false);
	}

	public void DisplayQuestionPendingPrompt(GFNode.MatchNode match, string dialogTitleStr, string dialogMsgStr, UnityAction yesEvent, UnityAction noEvent) {
		MonoSingleton<TopBarController>.Instance.SetChatButtonActive(false);
		MonoSingleton<ImageLoader>.Instance.StartLoadRemoteImageIntoImageView(this.dialogImage, MatchStateMachine.GetUserCandidateFBPicUrl(match));

		this.titleText.text = dialogTitleStr;
		this.dialogText.text = dialogMsgStr;
		this.candidateText.text = MatchStateMachine.GetUserCandidateName(match);

		this.InitButton(this.yesButton, yesEvent);
		this.InitButton(this.noButton, noEvent);

		MonoSingleton<ScreenController>.Instance.OpenModal(this.modal);
	}

	private void InitButton(Button button, UnityAction OnClickEvent) {
		// Clearing first stops handlers from an earlier prompt firing again. ClosePanel is added
		// after the action, so the answer runs before the modal closes.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(OnClickEvent);
		button.onClick.AddListener(this.ClosePanel);
	}

	public void ClosePanel() {
		MonoSingleton<ScreenController>.Instance.CloseCurrentModal();
		MonoSingleton<TopBarController>.Instance.SetChatButtonActive(true);
	}
}
