/*
 * Drives the in-match gameboard: the ask-question and guess tabs, the last question and answer
 * banner, the waiting messages and the sliding guess panel. Public state methods such as
 * WaitingOnUserState and QuestionPendingState set the tab animators and texts from a match node.
 * Tile taps, long taps and the closing of the reply modal arrive through static events wired in
 * OnEnable. Questions, answers and final guesses go to GuessFriendsAPI after a confirmation
 * prompt. The static UserGuessing, UserCanceledGuessing and UserMadeFinalGuess events report guess
 * actions to other code.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameboardViewController : MonoSingleton<GameboardViewController> {
	/// <summary>
	/// Class name used as the log tag; it is set in Start.
	/// </summary>
	private static string logClass;

	public static event UnityAction UserGuessing;

	public static event UnityAction UserCanceledGuessing;

	public static event UnityAction UserMadeFinalGuess;

	[SerializeField]
	private Sprite defaultGuessIconSprite;

	[SerializeField]
	private GameObject inGamePanel;

	[SerializeField]
	private Button guessTabButton;

	[SerializeField]
	private Image guessProfilePic;

	[SerializeField]
	private Text friendName;

	[SerializeField]
	private Text youAskedText;

	[SerializeField]
	private Text userLastQuestionText;

	[SerializeField]
	private Text opponentAnswerText;

	[SerializeField]
	private Button askQuestionTabButton;

	[SerializeField]
	private Image answerBanner;

	[SerializeField]
	private Material yesMaterial;

	[SerializeField]
	private Material noMaterial;

	[SerializeField]
	private Button sendGuessButton;

	[SerializeField]
	private GameObject guessSlidingPanel;

	[SerializeField]
	private Text[] stateMsgs;

	/// <summary>
	/// Tile chosen in the guess panel. It is null until a tile is tapped and again after
	/// ResetGuessPanel; OnClickSendGuess will not send while it is null.
	/// </summary>
	private TileData.TileCellData selectedTileData;

	private void Awake() {
		this.InitGameObjects();
	}

	// Use this for initialization
	void Start() {
		logClass = this.GetType().Name;
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the static events from calling a
	/// disabled view, or calling it twice after re-enable.
	/// </summary>
	void OnEnable() {
		this.RegisterEvents();
	}

	void OnDisable() {
		this.UnregisterEvents();
	}

	private void RegisterEvents() {
		ToggleTile.GuessTileTapped += this.OnGuessTileTapped;
		ToggleTile.TileLongTapped += this.LastGuessPromptCheck;
		TheirReplyModalManager.AnswerPendingModalClosed += this.OnAnswerPendingModalClosed;
	}

	private void UnregisterEvents() {
		ToggleTile.GuessTileTapped -= this.OnGuessTileTapped;
		ToggleTile.TileLongTapped -= this.LastGuessPromptCheck;
		TheirReplyModalManager.AnswerPendingModalClosed -= this.OnAnswerPendingModalClosed;
	}

	/// <summary>
	/// After the opponent's reply modal closes, this moves straight to the answer prompt if the
	/// user still owes an answer, so the two modals appear one after the other.
	/// </summary>
	private void OnAnswerPendingModalClosed(GFNode.MatchNode match) {
		if (!MatchStateMachine.LastAnswerSeen && MonoSingleton<MatchStateMachine>.Instance.State.Equals(GameStates.QuestionPending)) {
			this.DisplayQuestionPendingPrompt(match);
		}
	}

	/// <summary>
	/// Wired in Awake, so the buttons work before any Start runs. The name label stays empty until
	/// a tile is picked.
	/// </summary>
	private void InitGameObjects() {
		this.askQuestionTabButton.onClick.RemoveAllListeners();
		this.askQuestionTabButton.onClick.AddListener(ShowQuestionKeyboard);

		this.guessTabButton.onClick.RemoveAllListeners();
		this.guessTabButton.onClick.AddListener(OnClickGuessTab);

		this.sendGuessButton.onClick.RemoveAllListeners();
		this.sendGuessButton.onClick.AddListener(OnClickSendGuess);

		this.friendName.text = string.Empty;
	}

	private void OnGuessTileTapped(TileData.TileCellData tileData) {
		// A null tap is ignored, leaving the previous selection and picture in place.
		if (tileData != null) {
			this.selectedTileData = tileData;
			this.SetGuessImage(tileData._imageUrl);
			this.friendName.text = tileData._friendName;
		}
	}

	public void OnFirstQuestionPending(GFNode.MatchNode match) {
		this.DisplayQuestionPendingPrompt(match);
	}

	/// <summary>
	/// Both tabs close and the waiting messages show. The question line is reused to show the
	/// opponent_candidate_not_chosen notice instead of a question.
	/// </summary>
	public void OnlyUserChosenCandidateState(GFNode.MatchNode match) {
		this.ClearLatestRoundResultsText();
		this.YouAskedTextSetActive(false);
		this.LastQuestionTextSetActive(true);
		this.MoveUITab(this.askQuestionTabButton.gameObject, false);
		this.MoveUITab(this.guessTabButton.gameObject, false);

		this.userLastQuestionText.text = GFConstants.GameboardInfo.opponent_candidate_not_chosen;
		this.SetActiveWaitingMessages(true);
	}

	public void OnMatchEntered(GFNode.MatchNode match) {
		this.ResetGameboardView();
	}

	/// <summary>
	/// Clears the round text and slides the guess panel closed, dropping any chosen tile.
	/// </summary>
	public void ResetGameboardView() {
		MonoSingleton<Logger>.Instance.Log(logClass + "_ResetGameboardView", "triggered");
		this.ClearLatestRoundResultsText();
		// makes gameboard animate downwards, revealing friend panel for re-use
		this.ResetGuessPanel();
	}

	/// <summary>
	/// Only the ask tab opens here; the guess tab stays closed until DisplayAskQuestionState.
	/// </summary>
	public void OnMatchStarted(GFNode.MatchNode match) {
		this.LastQuestionTextSetActive(true);
		this.MoveUITab(this.askQuestionTabButton.gameObject, true);
		this.MoveUITab(this.guessTabButton.gameObject, false);

		this.SetActiveWaitingMessages(false);
		this.ShowLatestRoundResultsText(match);
	}

	public void WaitingOnUserState(GFNode.MatchNode match) {
		this.LastQuestionTextSetActive(true);
		this.DisplayAskQuestionState();
		this.ShowLatestRoundResultsText(match);
	}

	public void AnswerPendingState(GFNode.MatchNode match) {
		this.LastQuestionTextSetActive(true);
		this.ShowAnswerPendingPanel(match);

		// these are disabled until question has been replied to
		this.MoveUITab(this.askQuestionTabButton.gameObject, false);
		this.MoveUITab(this.guessTabButton.gameObject, false);
	}

	/// <summary>
	/// If the opponent's latest answer hasn't been seen, the reply panel shows first and
	/// OnAnswerPendingModalClosed then opens the answer prompt. Otherwise the prompt opens
	/// directly.
	/// </summary>
	public void QuestionPendingState(GFNode.MatchNode match) {
		this.LastQuestionTextSetActive(true);
		MonoSingleton<Logger>.Instance.Log(logClass, "GameStateMachine.LastAnswerSeen= " + MatchStateMachine.LastAnswerSeen);

		if (!MatchStateMachine.LastAnswerSeen) {
			this.ShowAnswerPendingPanel(match);
		} else {
			this.DisplayQuestionPendingPrompt(match);
		}
	}

	public void WaitingForOpponentState(GFNode.MatchNode match) {
		this.LastQuestionTextSetActive(true);
		this.MoveUITab(this.askQuestionTabButton.gameObject, false);
		this.MoveUITab(this.guessTabButton.gameObject, false);

		this.SetActiveWaitingMessages(true);
		this.ShowLatestRoundResultsText(match);
	}

	/// <summary>
	/// Nothing is sent until the user confirms. Confirming posts the question for the current
	/// match, tracks it and shows an interstitial ad; cancel only closes the prompt.
	/// </summary>
	public void ShowQuestionConfirmationPrompt(string message) {
		UnityAction onConfirmAction = () => {
			MonoSingleton<GuessFriendsAPI>.Instance.AskQuestionAPICall(MonoSingleton<MatchStateMachine>.Instance.Match.id,
				new GFNode.QuestionPostNode { type = "question", question = message }, null);
			Analytics.TrackQuestionAsked(message);

			MonoSingleton<FBAdManager>.Instance.DisplayInterstitialAd();
		};

		string[] promptOptions = { "Ask This Question!", "Cancel", string.Empty };
		UnityAction cancelEventHandler = MonoSingleton<PromptPanelManager>.Instance.ClosePanel;
		MonoSingleton<PromptPanelManager>.Instance.BuildPromptModal(message, promptOptions, onConfirmAction, cancelEventHandler);
	}

	/// <summary>
	/// Both keyboards report the typed text to KeyboardAskQuestionEventHandler.
	/// </summary>
	public void ShowQuestionKeyboard() {
		if (PlatformChecker.IsMobilePlatform()) {
			MonoSingleton<KeyboardController>.Instance.OpenKeyboard(KeyboardAskQuestionEventHandler);
		} else {
			MonoSingleton<PCKeyboardController>.Instance.OpenKeyboard(KeyboardAskQuestionEventHandler);
		}
	}

	private void KeyboardAskQuestionEventHandler(string result) {
		// Non-ASCII characters are stripped before the check. Text such as "é" alone becomes empty
		// and gets "Send a valid question!" instead of a confirmation.
		result = StringUtil.RemoveNonASCIIChars(result);
		bool isReallyEmpty = string.IsNullOrEmpty(result);
		if (!isReallyEmpty && StringUtil.IsASCII(result)) {
			this.ShowQuestionConfirmationPrompt(result);
		} else {
			string[] promptOptions = { "Ok", string.Empty, string.Empty };
			MonoSingleton<PromptPanelManager>.Instance.BuildPromptModal("Send a valid question!", promptOptions, MonoSingleton<PromptPanelManager>.Instance.ClosePanel, null);
		}
	}

	public void OnGuessSlidingPanelClicked() {
		this.CanceledGuess();
	}

	private void ResetGuessPanel() {
		// Reactivated in case it was hidden, then animated closed; the selection, name and picture
		// return to their defaults.
		this.guessSlidingPanel.gameObject.SetActive(true);
		this.MoveUITab(this.guessSlidingPanel, false);
		this.selectedTileData = null;
		this.friendName.text = string.Empty;
		this.SetDefaultGuessImage();
	}

	public void ShowGuessPanel() {
		this.MoveUITab(this.guessSlidingPanel, true);
		MonoSingleton<TilesViewController>.Instance.StartGameAreaShrinkAnimation();
	}

	/// <summary>
	/// The reverse of ShowGuessPanel. It raises the cancel event, resets the panel and grows the
	/// tile area back.
	/// </summary>
	public void HideGuessPanel() {
		this.CanceledGuess();

		this.ResetGuessPanel();
		MonoSingleton<TilesViewController>.Instance.StartGameAreaExpandAnimation();
	}

	private void CanceledGuess() {
        UserCanceledGuessing?.Invoke();
	}

	private void OnClickGuessTab() {
        UserGuessing?.Invoke();
	}

	public void YourCandidateOnClick() {
		MonoSingleton<CandidateButtonManager>.Instance.OnClickCandidate();
	}

	void ShowAnswerPendingPanel(GFNode.MatchNode match) {
		string dialogTitleStr = "you asked";
		// An empty answer shows "unanswered"; any other answer is uppercased, so "yes" becomes
		// "YES".
		string dialogMsgStr = !string.IsNullOrEmpty(MatchStateMachine.GetLatestOpponentAnswerMsg(match)) ? MatchStateMachine.GetLatestOpponentAnswerMsg(match).ToUpper() : "unanswered";
		string latestQuestionMsg = MatchStateMachine.GetUserLatestQuestionMsg(match);

		MonoSingleton<TheirReplyModalManager>.Instance.DisplayOpponentsAnswerModal(dialogTitleStr, latestQuestionMsg, dialogMsgStr);
	}

	/// <summary>
	/// Both answer actions read the match and question id from MatchStateMachine when clicked, not
	/// from the match argument. Each then opens both tabs without waiting for the API result;
	/// AnswerThemModalManager closes the modal after either action.
	/// </summary>
	public void DisplayQuestionPendingPrompt(GFNode.MatchNode match) {
		string dialogTitleStr = "answer the question!";
		string dialogMsgStr = MatchStateMachine.GetLatestOpponentQuestion(match);

		UnityAction onClickYesAction = () => {
			MonoSingleton<GuessFriendsAPI>.Instance.AnswerAQuestionAPICall(MonoSingleton<MatchStateMachine>.Instance.Match.id,
				MonoSingleton<MatchStateMachine>.Instance.Match.mostRecentQuestion.id, new GFNode.EventRequestNode {
					type = "answer",
					answer = "yes"
				}, null);
			DisplayAskQuestionState();
		};
		UnityAction onClickNoAction = () => {
			MonoSingleton<GuessFriendsAPI>.Instance.AnswerAQuestionAPICall(MonoSingleton<MatchStateMachine>.Instance.Match.id,
				MonoSingleton<MatchStateMachine>.Instance.Match.mostRecentQuestion.id, new GFNode.EventRequestNode {
					type = "answer",
					answer = "no"
				}, null);
			DisplayAskQuestionState();
		};
		MonoSingleton<AnswerThemModalManager>.Instance.DisplayQuestionPendingPrompt(match, dialogTitleStr, dialogMsgStr, onClickYesAction, onClickNoAction);
	}

	public void DisplayAskQuestionState() {
		this.MoveUITab(this.askQuestionTabButton.gameObject, true);
		this.MoveUITab(this.guessTabButton.gameObject, true);

		this.SetActiveWaitingMessages(false);
	}

	/// <summary>
	/// Same as DisplayAskQuestionState, but the guess tab stays closed.
	/// </summary>
	public void DisplayAsk1stQuestionState() {
		this.MoveUITab(this.askQuestionTabButton.gameObject, true);
		this.MoveUITab(this.guessTabButton.gameObject, false);

		this.SetActiveWaitingMessages(false);
	}

	public void DisplayGameOverState(MatchStateMachine match) {
		this.MoveUITab(this.askQuestionTabButton.gameObject, false);
		this.MoveUITab(this.guessTabButton.gameObject, false);

		this.SetActiveWaitingMessages(false);
		MonoSingleton<FinalRevealManager>.Instance.DisplayFinalGuessAnimation(match);
	}

	public void ClearLatestRoundResultsText() {
		this.YouAskedTextSetActive(true);
		// The empty answer text also hides the banner through SetAnswerColor.
		this.userLastQuestionText.text = this.opponentAnswerText.text = string.Empty;

		// Set the leader text banner color
		this.SetAnswerColor(this.opponentAnswerText.text);
	}

	public void ShowLatestRoundResultsText(GFNode.MatchNode match) {
		string logFunc = logClass + "_ShowLatestRoundResultsText";
		string userLatestQuestion = MatchStateMachine.GetUserLatestQuestionMsg(match);
		string opponentLatestAnswer = MatchStateMachine.GetLatestOpponentAnswerMsg(match);

		MonoSingleton<Logger>.Instance.Log(logFunc, string.Format("userLatestQuestion / opponentLatestAnswer = {0}/{1}", userLatestQuestion, opponentLatestAnswer));
		// With no question, the no_last_question text shows. An answer "no" becomes "NO!". A
		// missing answer shows "unanswered", which hides the banner.
		this.userLastQuestionText.text = !string.IsNullOrEmpty(userLatestQuestion) ? userLatestQuestion : GFConstants.GameboardInfo.no_last_question;
		this.opponentAnswerText.text = !string.IsNullOrEmpty(opponentLatestAnswer) ? (opponentLatestAnswer.ToUpper() + "!") : "unanswered";
		MonoSingleton<Logger>.Instance.Log(logFunc, string.Format("userLastQuestionText.text = {0}", this.userLastQuestionText.text));

		// Set the leader text banner color
		this.SetAnswerColor(this.opponentAnswerText.text);
	}

	/// <summary>
	/// The tab object must have an Animator with an "Open" bool. A Button is optional; when there
	/// is one, it follows the open state so a closed tab can't be tapped.
	/// </summary>
	private void MoveUITab(GameObject tabPanel, bool isOpen) {
		var tabButton = tabPanel.GetComponent<Button>();
		if (tabButton != null) {
			tabButton.interactable = isOpen;
		}

		int openId = Animator.StringToHash("Open");
		Animator animator = tabPanel.GetComponent<Animator>();
		animator.SetBool(openId, isOpen);
	}

	private void YouAskedTextSetActive(bool isActive) {
		this.youAskedText.gameObject.SetActive(isActive);
	}

	private void LastQuestionTextSetActive(bool isActive) {
		this.userLastQuestionText.gameObject.SetActive(isActive);
	}

	private void SetActiveWaitingMessages(bool isActive) {
		foreach (Text msg in this.stateMsgs) {
			msg.gameObject.SetActive(isActive);
		}
	}

	private void SetAnswerColor(string answer) {
		// Matching uses lowercase substrings and tests "yes" first. So "YES!" picks yesMaterial,
		// "NO!" picks noMaterial, and "unanswered" or empty text hides the banner.
		answer = answer.ToLower();
		if (answer.Contains("yes")) {
			this.answerBanner.gameObject.SetActive(true);
			this.answerBanner.material = this.yesMaterial;
		} else if (answer.Contains("no")) {
			this.answerBanner.gameObject.SetActive(true);
			this.answerBanner.material = this.noMaterial;
		} else {
			this.answerBanner.gameObject.SetActive(false);
		}
	}

	private void SetGuessImage(string imageUrl) {
		// An empty URL keeps whatever picture is already showing.
		if (!string.IsNullOrEmpty(imageUrl)) {
			MonoSingleton<ImageLoader>.Instance.StartLoadRemoteImageIntoImageView(this.guessProfilePic, imageUrl);
		}
	}

	private void SetDefaultGuessImage() {
		this.guessProfilePic.sprite = this.defaultGuessIconSprite;
	}

	private void OnClickSendGuess() {
		if (this.selectedTileData != null) {
			LastGuessPromptCheck(this.selectedTileData);
		} else {
			MonoSingleton<PromptPanelManager>.Instance.BuildPromptModal("Select a friend first!", null, MonoSingleton<PromptPanelManager>.Instance.ClosePanel, null);
		}
	}

	/// <summary>
	/// Reached from the send button and from a long tap on a tile. An ended match gets "Final Guess
	/// Already Made!". WaitingOnUser and Guessing open the confirmation, and any other state does
	/// nothing.
	/// </summary>
	public void LastGuessPromptCheck(TileData.TileCellData tileData) {
		GameStates currentMatchstate = MonoSingleton<MatchStateMachine>.Instance.State;

		MonoSingleton<Logger>.Instance.Log(logClass, "currentMatchstate= " + currentMatchstate);
		if (currentMatchstate.Equals(GameStates.Ended)) {
			MonoSingleton<PromptPanelManager>.Instance.BuildPromptModal("Final Guess Already Made!", null, MonoSingleton<PromptPanelManager>.Instance.ClosePanel, null);
		} else if (currentMatchstate.Equals(GameStates.WaitingOnUser) || currentMatchstate.Equals(GameStates.Guessing)) {
			this.DisplayLastGuessPrompt(tileData);
		}
	}

	void DisplayLastGuessPrompt(TileData.TileCellData tileData) {
		UnityAction onClickYesAction = () => {
			// The guess is sent as the tile's friend id in string form. UserMadeFinalGuess is
			// raised in the API callback, after the call returns.
			MonoSingleton<GuessFriendsAPI>.Instance.CreateEventAPICall(MonoSingleton<MatchStateMachine>.Instance.Match.id, new GFNode.EventRequestNode {
				type = "guess",
				guess = tileData._friendId.ToString()
			}, result => {
				UserMadeFinalGuess?.Invoke();
			});
		};
		UnityAction onClickNoAction = MonoSingleton<PromptPanelManager>.Instance.ClosePanel;
		MonoSingleton<PromptPanelManager>.Instance.BuildPromptModal(string.Format("Make {0} Your Final Guess?", tileData._friendName), null, onClickYesAction, onClickNoAction);
	}
}
