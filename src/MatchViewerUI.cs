/*
 * Sorts fetched matches into four buckets by userState and feeds a flat header-and-cell list to
 * the MatchViewController scroller. PopulateMatches is the entry point: it empties the buckets,
 * _data and the scroller, parses the JSON and toggles the no-games visuals. When matches exist, it
 * buckets them and builds the list in a fixed order: invited, your turn, their turn, ended. Update
 * runs pull-to-refresh against the base height stored by SetScrollbarBaseSize. Start must run
 * before PopulateMatches, because it creates the lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MatchViewerUI : MonoSingleton<MatchViewerUI>
{
	/// <summary>
	/// Tag passed to Logger, set in Start from the runtime type name.
	/// </summary>
	static string logClass;

	//*****Unity Fields*****\\

	[SerializeField] private GameObject gameMenuPanel = null;
	[SerializeField] private GameObject matchItemButtonObj = null;

	[SerializeField] private GameObject announcementBanner = null;

	[SerializeField] private GameObject noGamesImage = null;
	[SerializeField] private GameObject noGamesMessage = null;

	[SerializeField] private Button settingsButton = null;
	[SerializeField] private Button inviteButton = null;
    [SerializeField] private Button howToPlayButton = null;

	[SerializeField] private Scrollbar verticalScrollbar = null;



	//*****Private Variables*****\\

	float triggerPercent = 0.2f;
	/// <summary>
	/// Stays zero until SetScrollbarBaseSize runs; at zero the trigger threshold is 0, so any
	/// downward pull below 0 refreshes.
	/// </summary>
	float scrollRectBaseHeight;
	float yValue;
	/// <summary>
	/// Latch that allows one refresh per pull; Update clears it on trigger and sets it again once
	/// the content returns to the top.
	/// </summary>
	bool canRefresh = true;

	//*****Buckets*****\\

	List<GFNode.MatchNode> invitedMatches;
	List<GFNode.MatchNode> yourTurnMatches;
	List<GFNode.MatchNode> theirTurnMatches;
	List<GFNode.MatchNode> endedMatches;

	/// <summary>
	/// Display-ordered entries, each a section header or a match cell, handed to
	/// MatchViewController.LoadData.
	/// </summary>
	private List<MatchData> _data;

	//*****Events*****\\

	public static event UnityEngine.Events.UnityAction SettingsClicked;

	/// <summary>
	/// The buckets and _data are created here, so PopulateMatches or ClearMatchViews called before
	/// Start would hit null lists.
	/// </summary>
	void Start()
	{
		logClass = GetType().Name;

		invitedMatches	 = new List<GFNode.MatchNode>();
		yourTurnMatches	 = new List<GFNode.MatchNode>();
		theirTurnMatches = new List<GFNode.MatchNode>();
		endedMatches	 = new List<GFNode.MatchNode>();
		_data			 = new List<MatchData>();

		InitButtons();
	}

	void InitButtons()
	{
		inviteButton.onClick.RemoveAllListeners();
		inviteButton.onClick.AddListener(OnClickInviteFriends);

		howToPlayButton.onClick.RemoveAllListeners();
		howToPlayButton.onClick.AddListener(OnClickHowToPlay);

		settingsButton.onClick.RemoveAllListeners();
		settingsButton.onClick.AddListener(OnClickSettings);
	}

	void Update()
	{
		yValue = MonoSingleton<MatchViewController>.Instance.myScroller.ScrollRect.content.anchoredPosition.y;
		// Example: a base height of 1000 gives a threshold of -200, so y = -250 triggers one
		// RefreshMatches and no further refresh until y rises above -1.
		if(yValue < -(scrollRectBaseHeight * triggerPercent) && canRefresh)
		{
			canRefresh = false;
			RefreshMatches();
		}
		else if(yValue > -1f)
		{
			// Content is back within one unit of its rest position, so the next pull may refresh
			// again.
			canRefresh = true;
		}
	}

	//Simple show/hide
	void NoGamesPresentSetActive(bool isActive)
	{
		noGamesImage.SetActive(isActive);
		noGamesMessage.SetActive(isActive);
	}

	public void SetScrollbarBaseSize()
	{
		scrollRectBaseHeight = MonoSingleton<MatchViewController>.Instance.myScroller.ScrollRectSize;
	}

	///Main population method used by GuessFriendsAPI class on completion of FetchMatchesAPICall method
	///Clears, buckets, and then shows all match views
	public void PopulateMatches(string jsonString)
	{
		// Clearing first keeps repeated fetches from appending duplicate rows to the buckets and
		// to _data.
		ClearMatchViews();

		GuessFriendsJsonResponse.FetchMatchesInfo json = GuessFriendsJsonResponse.FetchMatchesInfo.CreateFromJSON(jsonString); //Assume Fetch response json

		// An empty data array shows the no-games image and message and leaves the scroller empty.
		bool noMatchesPresent = json.data.Count() <= 0;

		NoGamesPresentSetActive(noMatchesPresent);

		if (!noMatchesPresent)
		{
			BucketMatches(json.data);
			ShowMatchViews();
		}
	}

	void ClearMatchViews()
	{
		_data.Clear();

		invitedMatches.Clear();
		yourTurnMatches.Clear();
		theirTurnMatches.Clear();
		endedMatches.Clear();

		MonoSingleton<MatchViewController>.Instance.ClearScroller();
	}

	///Main bucketing method
	///Uses GF Constants as optic channels for match states
	void BucketSingleMatch(GFNode.MatchNode match)
	{
		// Maps each category constant to its bucket list; a userState outside the four categories
		// is logged and the match is dropped.
		Dictionary<string, List<GFNode.MatchNode>> buckets = new Dictionary<string, List<GFNode.MatchNode>>()
		{
			{GFConstants.MatchCategories.invitedMatchType, invitedMatches},
			{GFConstants.MatchCategories.yourTurnMatchType, yourTurnMatches},
			{GFConstants.MatchCategories.theirTurnMatchType, theirTurnMatches},
			{GFConstants.MatchCategories.endedMatchType, endedMatches}
		};

		if(buckets.ContainsKey(match.userState))
		{
			buckets[match.userState].Add(match);
		}
		else
		{
			MonoSingleton<Logger>.Instance.LogError(logClass, "Error. Could not bucket match properly.");
		}
	}

	///Loop over all matches in array calling BucketSingleMatch
	///Uses Linq expression
	void BucketMatches(GFNode.MatchNode[] matches)
	{
		// Same lookup as BucketSingleMatch, rebuilt per match; matches keep their input order
		// inside each bucket.
		matches.ToList().ForEach(match => 
		{
			Dictionary<string, List<GFNode.MatchNode>> buckets = new Dictionary<string, List<GFNode.MatchNode>>()
			{
				{GFConstants.MatchCategories.invitedMatchType, invitedMatches},
				{GFConstants.MatchCategories.yourTurnMatchType, yourTurnMatches},
				{GFConstants.MatchCategories.theirTurnMatchType, theirTurnMatches},
				{GFConstants.MatchCategories.endedMatchType, endedMatches}
			};

			if(buckets.ContainsKey(match.userState))
			{
				buckets[match.userState].Add(match);
			}
			else
			{
				MonoSingleton<Logger>.Instance.LogError(logClass, "Error. Could not bucket match properly.");
			}
		});
	}

	void ShowMatchViews()
	{
		// The call order below fixes the on-screen section order.
		gameMenuPanel.SetActive(true);

		AddBucketedMatchesToView(invitedMatches, GFConstants.MatchCategories.invitedMatchType);
		AddBucketedMatchesToView(yourTurnMatches, GFConstants.MatchCategories.yourTurnMatchType);
		AddBucketedMatchesToView(theirTurnMatches, GFConstants.MatchCategories.theirTurnMatchType);
		AddBucketedMatchesToView(endedMatches, GFConstants.MatchCategories.endedMatchType);

		// The scroller receives the complete list only after all four sections are appended.
		MonoSingleton<MatchViewController>.Instance.LoadData(_data);
	}

	void AddBucketedMatchesToView(List<GFNode.MatchNode> matches, string bucketHeader)
	{
		// Only the invited section is skipped when empty; the other three always get a header,
		// even with zero cells.
		if(GFConstants.MatchCategories.invitedMatchType.Equals(bucketHeader) && matches.Count < 1) return; //If we're looking to store invites and don't have any, return (valid state)
		
		_data.Add(new MatchData.MatchHeaderData()
		{
			_matchType = bucketHeader
		});
		
		foreach (GFNode.MatchNode match in matches)
		{
			// Each cell pairs the match with the opponent's name and a picture URL built from the
			// opponent's Facebook id.
			string opponentGFName = MatchStateMachine.GetOpponentGFName(match);
			string opponentFbId = MatchStateMachine.GetOpponentFBId(match);
			string imageUrl = GraphAPI.GetSimpleFacebookPictureUrl(opponentFbId);
			
			_data.Add(new MatchData.MatchCellData()
			{
				_imageUrl = imageUrl,
				_friendName = opponentGFName,
				_match = match
			});
		}
	}

	//*****UI Updaters*****\\

	void OnClickInviteFriends()
	{
		// Both callbacks are passed as null, so nothing here reacts to the result.
		MonoSingleton<GraphAPI>.Instance.GetInvitableFriends(null, null);
	}

	public void OnClickSettings()
	{
		if(SettingsClicked != null)
		{
			SettingsClicked();
		}
	}

	void OnClickHowToPlay()
	{
		Analytics.TrackHomeHowToPlayButtonTapped();
		// Falls back to an empty string when the session key was never stored.
		Application.OpenURL(PlayerPrefs.GetString(GFConstants.Session.gf_howtourl_key, string.Empty));
	}

	//Refresh call that can be made after user interactions such as after MatchPlayResult
	public void RefreshMatches()
	{
		// Scrolling is re-enabled only in the third callback; canRefresh stays false until the
		// user scrolls back to the top.
		MonoSingleton<GuessFriendsAPI>.Instance.FetchMatchesAPICall(null, null, delegate(string result)
		{
			MonoSingleton<MatchViewController>.Instance.IsAllowScrolling(true);
		});
	}

		
	public void AnnouncementBannerSetActive(bool isActive)
	{
		announcementBanner.SetActive(isActive);
	}

}
