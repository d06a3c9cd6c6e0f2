using System.Linq;
using Facebook.Unity;
using GFNode;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The game's Facebook side and its starting point: Start initialises Facebook and logs in, and
/// FBLoggedIn, raised once the user's profile is stored, starts the game login. Also reads friend
/// names, opens the invite dialog that creates matches, and logs out.
/// </summary>
public class GraphAPI : MonoSingleton<GraphAPI>
{
	#region Declarations

	private static string logClass;

	private static readonly string[] readPermissions = { "public_profile", "user_friends" };

	public static event UnityAction FBLoggedIn;
	public static event UnityAction FBLoggedOut;

	protected GraphAPI() { }

	#endregion

	#region LifeCycle

	void Start()
	{
		logClass = GetType().Name;
		FB.Init(OnInitComplete);
	}

	/// <summary>
	/// The 401 prompt's button raises GuessFriendsLoggedOut; it signs the user out of Facebook too.
	/// </summary>
	void OnEnable()
	{
		GuessFriendsAPI.GuessFriendsLoggedOut += FBLogout;
	}

	void OnDisable()
	{
		GuessFriendsAPI.GuessFriendsLoggedOut -= FBLogout;
	}

	#endregion

	#region Login

	private void OnInitComplete()
	{
		Logger.Instance.Log(logClass, "Facebook initialised. Logging in...");
		Analytics.TrackFacebookLoginStart();
		FB.LogInWithReadPermissions(readPermissions, OnLoginComplete);
	}

	private void OnLoginComplete(ILoginResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			Logger.Instance.LogError(logClass, "Facebook login failed: " + result.Error);
			ShowErrorPrompt(GFConstants.fb_signin_failed_title, GFConstants.fb_signin_failed_message);
		}
		else if (result.Cancelled)
		{
			Logger.Instance.Log(logClass, "Facebook login cancelled.");
			Analytics.TrackFacebookLoginCancelled();
		}
		else
		{
			Logger.Instance.Log(logClass, "Facebook login complete. UserId= " + AccessToken.CurrentAccessToken.UserId);
			Analytics.TrackFacebookLoginComplete();
			FB.API("/me?fields=id,name,picture", HttpMethod.GET, OnMeInfoRead);
		}
	}

	/// <summary>
	/// The name and picture are kept for the settings panel; FBLoggedIn follows.
	/// </summary>
	private void OnMeInfoRead(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			Logger.Instance.LogError(logClass, "Reading /me failed: " + result.Error);
			ShowErrorPrompt(GFConstants.fb_signin_failed_title, GFConstants.fb_signin_failed_message);
			return;
		}

		FBJSONResponse.GraphMeInfo me = FBJSONResponse.GraphMeInfo.CreateFromJSON(result.RawResult);
		PlayerPrefs.SetString(GFConstants.Session.fb_user_name_key, me.name);
		PlayerPrefs.SetString(GFConstants.Session.fb_user_pic_url_key, me.picture.data.url);

		if (FBLoggedIn != null)
		{
			FBLoggedIn();
		}
	}

	public void FBLogout()
	{
		Logger.Instance.Log(logClass, "Logging out of Facebook.");
		FB.LogOut();

		if (FBLoggedOut != null)
		{
			FBLoggedOut();
		}
	}

	#endregion

	#region Graph

	/// <summary>
	/// The public picture address of a Facebook user, e.g. "1002" gives
	/// "https://graph.facebook.com/1002/picture?type=large".
	/// </summary>
	public static string GetSimpleFacebookPictureUrl(string fbId)
	{
		return string.Format("https://graph.facebook.com/{0}/picture?type=large", fbId);
	}

	/// <summary>
	/// The callback gets the raw reply, e.g. {"name":"Bo","id":"1002"}.
	/// </summary>
	public void GetFBFriendName(string fbId, FacebookDelegate<IGraphResult> callback)
	{
		FB.API("/" + fbId + "?fields=name", HttpMethod.GET, callback);
	}

	#endregion

	#region Invites

	/// <summary>
	/// Opens the app-request dialog, to the given friends or, with null, to friends the user picks.
	/// Each recipient of the sent request gets a new match on the game server.
	/// </summary>
	public void GetInvitableFriends(string[] to, FacebookDelegate<IAppRequestResult> callback)
	{
		FacebookDelegate<IAppRequestResult> onAppRequestComplete = delegate(IAppRequestResult result)
		{
			OnAppRequestComplete(result);
			if (callback != null)
			{
				callback(result);
			}
		};

		FB.AppRequest(GFConstants.challenge_message, to, null, null, null, string.Empty, GFConstants.challenge_title, onAppRequestComplete);
	}

	/// <summary>
	/// A failed dialog is reported, a cancelled one ignored. A sent request, e.g.
	/// {"request":"77","to":"1002,1003"}, makes one match per recipient, all with that request id.
	/// </summary>
	private void OnAppRequestComplete(IAppRequestResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			Logger.Instance.LogError(logClass, "App request failed: " + result.Error);
			ShowErrorPrompt(GFConstants.fb_dialog_request_failed_title, GFConstants.fb_dialog_request_failed_message);
			return;
		}

		if (result.Cancelled)
		{
			Logger.Instance.Log(logClass, "App request cancelled.");
			return;
		}

		FBJSONResponse.AppRequestInfo info = FBJSONResponse.AppRequestInfo.CreateFromJSON(result.RawResult);

		NewMatchRequestNode requestNode = new NewMatchRequestNode();
		requestNode.data = info.to.Split(',').Select(recipientId => new NewMatchNode
		{
			fbRecipientID = recipientId.Trim(),
			fbRequestID = info.request
		}).ToArray();

		Analytics.TrackCreateMatches(requestNode.data);

		UnityAction<string> onMatchesCreated = (string json) =>
		{
			PromptPanelManager.Instance.BuildPromptModal(GFConstants.inviteSuccessMessage, null, PromptPanelManager.Instance.ClosePanel);
			MatchViewerUI.Instance.RefreshMatches();
		};

		GuessFriendsAPI.Instance.CreateMatchesAPICall(JsonUtility.ToJson(requestNode), onMatchesCreated);
	}

	#endregion

	private void ShowErrorPrompt(string title, string message)
	{
		PromptPanelManager.Instance.BuildPromptModal(string.Format("{0}\n{1}", title, message), null, PromptPanelManager.Instance.ClosePanel);
	}
}
