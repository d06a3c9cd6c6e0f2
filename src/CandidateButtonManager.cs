/*
 * Runs a single on-screen button that shows the user's chosen candidate for the current match and
 * grows or shrinks when tapped. Whenever MatchStateMachine raises MatchEntered, the button returns
 * to its collapsed state, gets the candidate name and, if the user has picked a candidate, loads
 * that candidate's remote picture. Each tap alternates between moving the button to mid-screen
 * while scaling it up, and moving it back to its starting spot while scaling it down, then shaking
 * it. The animations come from optional MoveToTarget, RescaleToTarget and QuickAnimation
 * components on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//------------------------------------------------------------------
// Represents the candidate selected for a match
//------------------------------------------------------------------

public class CandidateButtonManager : MonoSingleton<CandidateButtonManager>
{
	[SerializeField] private Sprite defaultIcon;
	[SerializeField] private Button candidateTabButton;
	[SerializeField] private Image candidateButtonIcon;
	[SerializeField] private Text candidateName;
	private TileData chosenCandidateTile;

	/// <summary>
	/// True from an expanding tap until the next tap or a reset, and OnClickCandidate reads it to
	/// pick which way to animate.
	/// </summary>
	private bool isCandidateExpanded = false;

    /// <summary>
    /// Captured in Start, and both collapsing and ResetCandidateButton move the button back to this
    /// anchored position.
    /// </summary>
    private Vector2 initPosition;

	[SerializeField] private float animationTime = 0.25f;
	/// <summary>
	/// Scale factor used when expanded, so the default of 2.5 animates the scale between (1,1) and
	/// (2.5,2.5).
	/// </summary>
	[SerializeField] private float expandedScale = 2.5f;

    /// <summary>
    /// Unity Lifecycle: Initialize the buttons
    /// </summary>
	void Awake()
    {
		InitButtons();
	}
    
    void Start(){
        initPosition = transform.GetComponent<RectTransform>().anchoredPosition;
    }

	void OnEnable()
    {
		RegisterEvents();
	}

	void OnDisable()
    {
		UnregisterEvents();
	}

	/// <summary>
	/// MatchEntered is static, so it would keep a reference to this object, and OnDisable removes
	/// the handler again so disabled objects get no match updates.
	/// </summary>
	private void RegisterEvents()
    {
		MatchStateMachine.MatchEntered += OnMatchEntered;
	}

	private void UnregisterEvents()
    {
		MatchStateMachine.MatchEntered -= OnMatchEntered;
	}

    /// <summary>
    /// Creates the listener for the button
    /// </summary>
	private void InitButtons()
    {
		// Clearing runtime listeners first means OnClickCandidate is registered only once on the
		// button.
		candidateTabButton.onClick.RemoveAllListeners();
        candidateTabButton.onClick.AddListener(OnClickCandidate);
	}

	private float GetScreenMiddleHeight()
	{
		float deviceScreenHeight = transform.parent.GetComponent<RectTransform>().rect.height;
		float rectSizeToScreen = transform.parent.GetComponent<RectTransform>().anchorMax.y - transform.parent.GetComponent<RectTransform>().anchorMin.y;

		// Dividing the parent's height by its vertical anchor span gives the full height that span
		// belongs to, and half of that is the middle, e.g. height 800 with anchors 0 to 0.5 gives
		// (0.5 / 0.5) * 800 = 800; equal anchors make the span zero.
		return (0.5f / rectSizeToScreen) * deviceScreenHeight;
	}

	/// <summary>
	/// Sets a default state for the candidate button
	/// </summary>
	private void ResetCandidateButton()
    {
		isCandidateExpanded = false;
        transform.GetComponent<RectTransform>().anchoredPosition = initPosition;
        transform.GetComponent<RectTransform>().localScale = Vector2.one;
		LoadDefaultIcon();
	}

	public void OnMatchEntered(GFNode.MatchNode match)
    {
		RefreshCandidateImage(match);
	}
    

	/// <summary>
	/// Loads the candidate image.
	/// </summary>
	public void RefreshCandidateImage(GFNode.MatchNode match)
    {
		// Resetting first puts back the default icon, the collapsed flag, the initial position and
		// unit scale, so no state from the previous match carries over.
		ResetCandidateButton();
        SetCandidateName(match);

		// If no candidate has been chosen, the default icon set by the reset stays in place.
		if (MatchStateMachine.HasUserChosenCandidate(match))
        {
			LoadRemoteCandidateImage(match);
		}
	}

    private void SetCandidateName(GFNode.MatchNode match){
        // Matches that aren't playable get an empty label rather than a name.
        string n = (MatchStateMachine.IsMatchPlayable(match)) ? MatchStateMachine.GetUserCandidateName(match) : string.Empty;

        candidateName.text = n;
    }

    /// <summary>
    /// Changes the candidate button state to expanded or collapsed when clicked
    /// </summary>
	public void OnClickCandidate()
    {
		// Collapsing starts from wherever the button is now and shakes it once the move finishes,
		// scaling from expandedScale back to (1,1).
		if (isCandidateExpanded) {
			Vector2 a = transform.GetComponent<RectTransform>().anchoredPosition;
			Vector2 b = initPosition;
            MoveCandidateIcon(a, b, ShakeCandidateIcon);
            
            Vector2 oldScale = Vector2.one * expandedScale;
			Vector2 newScale = oldScale / expandedScale;
            ChangeCandidateIconScale(oldScale, newScale);
		}
		else {
			Vector2 a = initPosition;
            // Expanding keeps the current x and moves only vertically, to the height from
            // GetScreenMiddleHeight.
            Vector2 b = new Vector2(transform.GetComponent<RectTransform>().anchoredPosition.x, GetScreenMiddleHeight());	
            MoveCandidateIcon(a, b, null);

            Vector2 newScale = Vector2.one;
			Vector2 oldScale = newScale * expandedScale;
			ChangeCandidateIconScale(newScale, oldScale);
		}
		// The flag flips even when the animation components are missing and nothing moved.
		isCandidateExpanded = !isCandidateExpanded;
	}

	private void LoadRemoteCandidateImage(GFNode.MatchNode match)
    {
		string facebookPicUrl = MatchStateMachine.GetUserCandidateFBPicUrl(match);
		ImageLoader.Instance.StartLoadRemoteImageIntoImageView(candidateButtonIcon, facebookPicUrl);
	}

	private void LoadDefaultIcon()
    {
		candidateButtonIcon.sprite = defaultIcon;
	}
    
	private void MoveCandidateIcon(Vector2 startingPosition, Vector2 endingPosition, UnityAction OnComplete) {
		// Without a MoveToTarget the button doesn't move, and the OnComplete shake never runs
		// either.
		MoveToTarget mtt = transform.GetComponent<MoveToTarget>();
		if (mtt != null){
			mtt.StartMoveToAnchoredPositionOverTime(startingPosition, endingPosition, animationTime, OnComplete);
		}
	}

	private void ChangeCandidateIconScale(Vector2 startingScale, Vector2 targetScale) {
		RescaleToTarget rtt = transform.GetComponent<RescaleToTarget>();
        if (rtt != null){
			StartCoroutine(rtt.RescaleLocalScaleOverTime(startingScale, targetScale, animationTime));
		}
	}

	private void ShakeCandidateIcon(){
		QuickAnimation qa = transform.GetComponent<QuickAnimation>();
		if (qa != null){
			qa.StartAnimationPosition(animationTime, -75, 20, null);
		}
	}
}
