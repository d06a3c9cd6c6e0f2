/*
 * Runs the end-of-match reveal of the final guess. DisplayFinalGuessAnimation sets the "you/they
 * guessed" label, loads the guessed candidate's image into a tile, shows the results panel, fades
 * in a background and plays loading dots. When the dots finish, a stamp drops in. A correct guess
 * gets a check mark and, after a delay, the final modal. A wrong guess gets a red X, then the tile
 * flips to the actual candidate's image, and then the modal appears. Every MatchEntered hides the
 * background again, and the whole sequence is driven by coroutines and callbacks chained one after
 * another.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class FinalRevealManager : MonoSingleton<FinalRevealManager> {

    /// <summary>
    /// Set from the runtime type name in Start and used as the prefix for log tags, e.g.
    /// "FinalRevealManager_LoadLastGuessImage".
    /// </summary>
    private static string logClass;

	[SerializeField] private Transform finalGuessBackground;
	[SerializeField] private Image stampImage;
	[SerializeField] private GameObject loadingDotsParent;
	[SerializeField] private GameObject guessedTile;
	[SerializeField] private Text guessedLabel;



	/// <summary>
	/// The stamp starts at ten times its size and shrinks to (1,1), which makes it look like it is
	/// being pressed down.
	/// </summary>
	private float stampExpandedScale = 10f;

	[SerializeField] private float stampAnimationTime = 0.25f;

	/// <summary>
	/// Pause after the loading dots finish and before the stamp appears.
	/// </summary>
	[SerializeField] private float delayToAnimateStamp = 0.5f;
	[SerializeField] private float delayBeforeFinalModal = 3f;
	[SerializeField] private float delayBeforeTileFlip = 1f;

	/// <summary>
	/// Interval between lighting successive loading dots, passed to SlidingDots as its per-dot
	/// duration.
	/// </summary>
	private float dotDelay = 0.33f;

	void Start(){
        logClass = this.GetType().Name;
	}


	void OnEnable ()
	{
		RegisterEvents();
	}

	void OnDisable ()
	{
		UnregisterEvents ();
	}

	private void RegisterEvents ()
	{
		MatchStateMachine.MatchEntered += OnMatchEntered;
	}

	private void UnregisterEvents ()
	{
		MatchStateMachine.MatchEntered -= OnMatchEntered;
	}

	public void OnMatchEntered (GFNode.MatchNode match)
	{
		ResetGuessView();
	}

	private void ResetGuessView(){
		// Setting alpha to zero on each match entry keeps a previous match's reveal from staying
		// visible.
		finalGuessBackground.GetComponent<CanvasGroup>().alpha = 0;
	}

	private void LoadLastGuessImage(MatchStateMachine m) {
		TileCellView tile = guessedTile.GetComponent<TileCellView>();
		string actualCandidateImageUrl = MatchStateMachine.GetFinalGuessCandidateImageUrl(m.Match, m.CandidatesList);

        MonoSingleton<Logger>.Instance.Log(logClass + "_LoadLastGuessImage", "imageURL = " + actualCandidateImageUrl);
		ImageLoader.Instance.StartLoadRemoteImageIntoRawImage(tile.profilePic, actualCandidateImageUrl);
	}

	public void DisplayFinalGuessAnimation(MatchStateMachine m) {
		bool didUserGuess = MatchStateMachine.DidUserSendFinalGuess(m.Match);
		bool wasFinalGuessCorrect = MatchStateMachine.WasFinalGuessCorrect(m.Match);

		// The steps run in order: label, a tile reset before its image loads, the results panel,
		// the stamp hidden, and the background fade. After that, the correct or wrong stamp path
		// starts only once the dots call back.
		DetermineGuessLabel(didUserGuess);

		guessedTile.GetComponent<ToggleTile>().ResetTile();

 		LoadLastGuessImage(m);

		//make sure all the panels show for first person also
		MonoSingleton<ScreenStateMachine>.Instance.ShowGameResultsPanel ();

		ResetStampImage();

		StartFadeInBackground();

		DisplayLoadingDots(() => {
			ShowMarkAnimation(wasFinalGuessCorrect);
		});
	}

	private void ResetStampImage(){
		stampImage.transform.rotation = Quaternion.identity;
		stampImage.gameObject.SetActive(false);
	}

	private void StartFadeInBackground ()
	{
        StartCoroutine(finalGuessBackground.GetComponent<CanvasGroupFader> ().CanvasGroupFadeAlpha (0.5f, 0, 1));
	}

	private void DetermineGuessLabel(bool didUserGuess){
		guessedLabel.text = (didUserGuess) ? GFConstants.you_guessed_label : GFConstants.they_guessed_label;
	}

	private void ShowMarkAnimation(bool isCorrect){
		if (isCorrect){
			StartCheckMarkAnimation();
		}else{
			StartRedXAnimation();
		}
	}

	private Vector2 GetPositionOfRectTransform(Transform tform){
		// Returns the screen centre in pixels, using integer division, e.g. a 1081x1920 screen
		// gives (540, 960).
		return new Vector2(Screen.width / 2, Screen.height / 2);
	}

	public void StartCheckMarkAnimation(){
		ImageLoader.Instance.StartLoadLocalResourceImageIntoImageView(stampImage, GFConstants.defaultCorrectIconPath);

        // On a correct guess there is no tile flip, so the modal follows delayBeforeFinalModal
        // after the stamp starts.
        StartCoroutine(StampAnimation(delayBeforeFinalModal, () =>{
            ShowFinalGuessModal();
		}));
	}

	public void StartRedXAnimation(){
		ImageLoader.Instance.StartLoadLocalResourceImageIntoImageView(stampImage, GFConstants.defaultRedXIconPath);

		// On a wrong guess, after delayBeforeTileFlip the tile flips to the actual candidate's
		// image, and the modal follows delayBeforeFinalModal after that flip begins.
		UnityAction delayedCompleteCallback = () => {
			string imageURL = MatchStateMachine.GetActualCandidateImageUrl(MatchStateMachine.Instance.Match);

            StartCoroutine(FlipGuessTile(imageURL, delayBeforeFinalModal, () =>{
				ShowFinalGuessModal();
			}));
		};

        StartCoroutine(StampAnimation(delayBeforeTileFlip, delayedCompleteCallback));
	}

    private IEnumerator StampAnimation(float onCompleteDelay, UnityAction OnComplete)
	{		
		stampImage.gameObject.SetActive(true);
		stampImage.rectTransform.position = GetPositionOfRectTransform(finalGuessBackground);

		Vector2 startingScale = Vector2.one * stampExpandedScale;
		Vector2 targetScale = startingScale / stampExpandedScale;

		// The scaling runs in its own coroutine and isn't awaited, so onCompleteDelay counts from
		// the start of the shrink, not from its end.
		ChangeStampScale(startingScale, targetScale, stampAnimationTime);

		// -- Wait to pull the image down so it's not visible
		yield return new WaitForSeconds(onCompleteDelay);

		// -- Reset the stamps position to where the last guess is, to prepare for the tile flipping animation
		stampImage.transform.position = (guessedTile.transform.position);

        if (OnComplete != null)
        {
            OnComplete();
        }
	}

	private void ChangeStampScale(Vector2 startingScale, Vector2 targetScale, float inTime) {
		RescaleToTarget rtt = stampImage.GetComponent<RescaleToTarget>();

		if (rtt != null){
            StartCoroutine(rtt.RescaleLocalScaleOverTime(startingScale, targetScale, inTime));
		}
	}

	private IEnumerator FlipGuessTile(string rearImageUrl, float onCompleteDelay, UnityAction OnComplete)
	{
		// The flip happens only while the tile is active in the hierarchy, but the delay and
		// OnComplete run either way.
		if (guessedTile != null && guessedTile.activeInHierarchy) {
			ToggleTile sToggleTile = guessedTile.GetComponent<ToggleTile>();
			sToggleTile.StartRotateTileReverse(() => {
				MonoSingleton<Logger>.Instance.Log(logClass + "_FlipGuessTile", "Setting Image");
				stampImage.gameObject.SetActive(false);
				sToggleTile.SetProfileRemoteImage(rearImageUrl);
			});
		}

        yield return new WaitForSeconds(onCompleteDelay);

        if (OnComplete != null)
        {
            OnComplete();
        }
	}

	//------- Loading Animations -------//
	private void DisplayLoadingDots(UnityAction OnComplete){
		loadingDotsParent.SetActive(true);

		SlidingDots sLoadingDots = loadingDotsParent.GetComponent<SlidingDots> ();

		sLoadingDots.StartDotsStrobeAnimation (dotDelay, 2, delayToAnimateStamp, OnComplete);
	}

	private void ShowFinalGuessModal ()
	{
		// Both result objects are built from the current MatchStateMachine match and not from any
		// argument passed in.
		WinOrLoseObject winnerObject = WinOrLoseObject.BuildWinnerObject (MatchStateMachine.Instance.Match);
		WinOrLoseObject loserObject = WinOrLoseObject.BuildLoserObject (MatchStateMachine.Instance.Match);
        FinalGuessModalController.Instance.BuildFinalGuessModal (winnerObject, loserObject);
	}
}
