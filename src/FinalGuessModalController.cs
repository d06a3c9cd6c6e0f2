/*
 * Shows the end-of-match modal with each player's name, secret friend name and secret friend
 * picture. BuildFinalGuessModal fills the winner and loser halves and opens the modal through
 * ScreenController. Each button raises a static event for outside listeners, PlayAgainClicked or
 * MatchFinishedClicked, and then closes the current modal. Play again also records analytics and
 * asks GraphAPI about the opponent before raising its event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FinalGuessModalController : MonoSingleton<FinalGuessModalController> {
	/// <summary>
	/// Static, so listeners subscribe without a reference to the singleton.
	/// </summary>
	public static event UnityAction MatchFinishedClicked;

	public static event UnityAction PlayAgainClicked;

	[SerializeField]
	private Text winnerNameText;

	[SerializeField]
	private Text winnerSecretNameText;

	[SerializeField]
	private Image winnerSecretImage;

	[SerializeField]
	private Text loserNameText;

	[SerializeField]
	private Text loserSecretNameText;

	[SerializeField]
	private Image loserSecretImage;

	[SerializeField]
	private GameObject finalGuessModal;

	[SerializeField]
	private Button playAgainButton;
	
	[SerializeField]
	private Button finishButton;

	private void Start() {
		this.finalGuessModal.SetActive(false);

		this.playAgainButton.onClick.RemoveAllListeners();
		this.playAgainButton.onClick.AddListener(this.OnClickPlayAgain);

		this.finishButton.onClick.RemoveAllListeners();
		this.finishButton.onClick.AddListener(this.OnClickFinish);
	}

	public void BuildFinalGuessModal(WinOrLoseObject winner, WinOrLoseObject loser) {
		this.BuildWinnerPanel(winner);
		this.BuildLoserPanel(loser);
		MonoSingleton<ScreenController>.Instance.OpenModal(this.finalGuessModal);
	}

	private void OnClickPlayAgain() {
		Analytics.TrackPlayAgain();

		// The opponent's FB id comes from the match held by MatchStateMachine, not from the winner
		// or loser objects.
		string fbId = MatchStateMachine.GetOpponentFBId(MonoSingleton<MatchStateMachine>.Instance.Match);
		MonoSingleton<GraphAPI>.Instance.GetInvitableFriends(new string[] { fbId }, null);

		// Raised before the modal closes, so listeners run while it is still the current modal.
		PlayAgainClicked?.Invoke();
		this.CloseModal();
	}

	private void OnClickFinish() {
		MatchFinishedClicked?.Invoke();
		this.CloseModal();
	}

	public void CloseModal() {
		MonoSingleton<ScreenController>.Instance.CloseCurrentModal();
	}

	private void BuildWinnerPanel(WinOrLoseObject winner) {
		// Only starts loading the picture from its URL; the text fields below are set at once.
		MonoSingleton<ImageLoader>.Instance.StartLoadRemoteImageIntoImageView(this.winnerSecretImage, winner.SecretFriendImageUrl);
		this.winnerNameText.text = winner.Name;
		this.winnerSecretNameText.text = winner.SecretFriendName;
	}

	private void BuildLoserPanel(WinOrLoseObject loser) {
		MonoSingleton<ImageLoader>.Instance.StartLoadRemoteImageIntoImageView(this.loserSecretImage, loser.SecretFriendImageUrl);
		this.loserNameText.text = loser.Name;
		this.loserSecretNameText.text = loser.SecretFriendName;
	}
}
