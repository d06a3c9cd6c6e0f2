/*
 * Client for the game's REST backend, built on Unity's WWW class. Each public *APICall method
 * builds a URL and an optional JSON body, then passes the shared static headers, a private parse
 * callback and the caller's callback to GET or POST. GET and POST run WaitForRequest as a
 * coroutine, which hands the response text to the parse callback. Parse callbacks may store values
 * in PlayerPrefs, raise the static events or chain further calls before forwarding the text to the
 * caller. Login is a chain: a Facebook login fetches the config, which sets the base URL and runs
 * the version check, and that leads to LoginAPICall, whose token becomes the Authorization header.
 * PATCH and DELETE requests are sent as POSTs, with an override header added just before the
 * request and removed just after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Facebook.Unity;
using Facebook.MiniJSON;
using GFNode;
using UnityEngine;

public class GuessFriendsAPI : MonoSingleton<GuessFriendsAPI>
{

	public static event UnityAction<string> AuthTokenUpdated; // user token created, and can be used in relevant API calls
	public static event UnityAction<EventNode> UserSentQuestion; // when user sends a question
	public static event UnityAction<EventNode> UserSentAnswer; // when user sends an answer
	public static event UnityAction<EventNode> UserSentGuess; // when user sends guess
	public static event UnityAction<EventNode> UserSentChat; // when user sends chat
	public static event UnityAction<long> UserChoseCandidate; //when user selects a cadidate.  sends candidate ID
	public static event UnityAction GuessFriendsLoggedOut; // user has been logged out, or should be logged out.

	/// <summary>
	/// Static log tag, set to the runtime type name in Start and used as the prefix of every log
	/// entry here.
	/// </summary>
	private static string logClass;
	private PromptPanelManager m_PromptPanelManager;

	/// <summary>
	/// Starts as the default constant from Start and is replaced by baseURL from the config
	/// response. Every endpoint except the config fetch is built on it.
	/// </summary>
	private string gf_base_api_url;
	/// <summary>
	/// Static and shared by every request. It holds the content-type and accept entries, the
	/// Authorization entry after login, and the method-override entry only while one call builds
	/// its request.
	/// </summary>
	private static Dictionary<string, string> headers = new Dictionary<string, string>();

	/// <summary>
	/// Private parse step for a response. It gets the response body, or an empty string on error,
	/// plus the caller's callback, and decides whether to forward to that callback.
	/// </summary>
	private delegate void JsonStrCallback(string result, UnityAction<string> onApiCallComplete);

	void Awake()
	{
		m_PromptPanelManager = PromptPanelManager.Instance;
	}

	private void Start()
	{
		logClass = this.GetType().Name;
		gf_base_api_url = GFConstants.Urls.gf_api_default_base_url;
		// InitHeaders clears the dictionary before adding entries, because the static dictionary
		// outlives any one instance and Add would throw on a key that already exists.
		InitHeaders();
	}

	private void OnEnable()
	{

		// Facebook login and logout handlers are attached only while this component is enabled and
		// are detached in OnDisable.
		RegisterEvents();
	}

	private void OnDisable()
	{
		UnregisterEvents();
	}

	void RegisterEvents()
	{
		GraphAPI.FBLoggedIn += OnFacebookLoggedIn;
		GraphAPI.FBLoggedOut += OnFacebookLoggedOut;
	}

	void UnregisterEvents()
	{
		GraphAPI.FBLoggedIn -= OnFacebookLoggedIn;
		GraphAPI.FBLoggedOut -= OnFacebookLoggedOut;
	}

	private void InitHeaders()
	{
		headers.Clear();
		headers.Add("Content-Type", "application/json");
		headers.Add("Accept", "application/json");
	}

	private void ClearAuthToken()
	{
		// Both the stored token and the header are dropped, so later requests go out without
		// Authorization until the next login.
		PlayerPrefs.SetString(GFConstants.Session.gf_accesstoken_key, string.Empty);
		headers.Remove("Authorization");
	}

	private void AddAuthToken(string gfAuthToken)
	{
		// The indexer overwrites any earlier token instead of throwing as Add would. Subscribers
		// get the raw token without the "Token " prefix.
		headers["Authorization"] = string.Format("Token {0}", gfAuthToken);
		if (AuthTokenUpdated != null) AuthTokenUpdated(gfAuthToken);
	}


	void OnFacebookLoggedIn()
	{
		// Passing null means no caller callback. GetConfigJSON still sets the base URL and starts
		// the version check that leads to login.
		GetConfigAPICall(null);
	}
	void OnFacebookLoggedOut()
	{
		ClearAuthToken();
	}

	//----------

	public void GetConfigAPICall(UnityAction<string> onCallbackComplete)
	{
		LoadingSpinnerManager.Instance.ShowLoadingScreen("Configuring Guess Friends...");
		Logger.Instance.Log(logClass, "GetConfigAPICall# called");
		JsonStrCallback onComplete = GetConfigJSON;
		// Debug builds read the dev config and others the prod config. The URL is absolute because
		// the base URL is itself learned from this response.
		string url = Debug.isDebugBuild ? GFConstants.Urls.dev_s3_config : GFConstants.Urls.prod_s3_config;

		GET(url, headers, onComplete, onCallbackComplete);
	}

	public void LoginAPICall(string fbUserID, UnityAction<string> onCallbackComplete)
	{
		LoadingSpinnerManager.Instance.ShowLoadingScreen("Logging Into Guess Friends...");
		Logger.Instance.Log(logClass, "LoginAPIcall# called");
		JsonStrCallback onComplete = LoginJSON;

		string url = gf_base_api_url + "/user/login";
		LoginRequestNode requestNode = new LoginRequestNode();
		requestNode.fbUserID = fbUserID;
		// Reads the current Facebook access token, so a Facebook session must exist before this
		// call.
		requestNode.fbToken = AccessToken.CurrentAccessToken.TokenString;
		// The request node is serialized with JsonUtility and encoded as ASCII bytes. A non-null
		// body makes WWW send a POST.
		byte[] post = System.Text.Encoding.ASCII.GetBytes(JsonUtility.ToJson(requestNode).ToCharArray());

		POST(url, headers, post, onComplete, onCallbackComplete);
	}

	public void UpdateUserAPICall(string pushToken, UnityAction<string> onCallbackComplete)
	{
		LoadingSpinnerManager.Instance.ShowLoadingScreen("Updating Player Info...");
		Logger.Instance.Log(logClass, "UpdateUserAPIcall# called");
		JsonStrCallback onComplete = GenericJSON;
		// The endpoint expects PATCH, sent as a POST carrying an override header. The header is
		// removed right after the request is started so later calls sharing the dictionary don't
		// carry it.
		headers.Add("X-HTTP-Method-Override", "PATCH");
		string url = gf_base_api_url + "/user";
		UpdateUserRequestNode requestNode = new UpdateUserRequestNode();
		requestNode.pushToken = pushToken;
		requestNode.fbToken = AccessToken.CurrentAccessToken.TokenString;
		byte[] post = System.Text.Encoding.ASCII.GetBytes(JsonUtility.ToJson(requestNode).ToCharArray());
		POST(url, headers, post, onComplete, onCallbackComplete);
		headers.Remove("X-HTTP-Method-Override");
	}

	public void ClearUserBadgeAPICall(string pushToken, UnityAction<string> onCallbackComplete)
	{
		LoadingSpinnerManager.Instance.ShowLoadingScreen("Clearing User Badge...");
		Logger.Instance.Log(logClass, "ClearUserBadgeAPICall# called");

		JsonStrCallback onComplete = GenericJSON;
		string url = gf_base_api_url + "/user/clear-badge";
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// An empty dictionary serializes to "{}". This body exists only so WWW sends a POST.
		string output = Json.Serialize(dict);
		byte[] post = System.Text.Encoding.ASCII.GetBytes(output.ToCharArray());

		POST(url, headers, post, onComplete, onCallbackComplete);
	}

	public void CreateMatchesAPICall(string requestJson, UnityAction<string> onCallbackComplete)
	{
		LoadingSpinnerManager.Instance.ShowLoadingScreen("Creating Matches...");
		Logger.Instance.Log(logClass, "CreateMatchAPICall# called");
		JsonStrCallback onComplete = GenericJSON;

		string url = gf_base_api_url + "/match";
		// Only IndexOutOfRangeException is caught and logged. Any other exception propagates to
		// the caller.
		try
		{
			byte[] post = System.Text.Encoding.ASCII.GetBytes(requestJson.ToCharArray());
			POST(url, headers, post, onComplete, onCallbackComplete);
		}
		catch (IndexOutOfRangeException ex)
		{
			Logger.Instance.Log(logClass, ex.Message);
		}
	}

	public void FetchAMatchAPICall(long matchId, UnityAction<string> OnComplete)
	{
		LoadingSpinnerManager.Instance.ShowLoadingScreen("Getting a Match...");
		Logger.Instance.Log(logClass, "FetchAMatchAPICall#  called");
		JsonStrCallback onComplete = GenericJSON;

		string url = gf_base_api_url + "/match/" + matchId;
		GET(url, headers, onComplete, OnComplete);
	}

	/// <summary>
	/// The response goes to FetchMatchesJSON, which fills MatchViewerUI before the caller's
	/// callback runs.
	/// </summary>
	public void FetchMatchesAPICall(string fbRequestID, string endState, UnityAction<string> onCallbackComplete)
	{
		LoadingSpinnerManager.Instance.ShowLoadingScreen("Getting Matches...");
		Logger.Instance.Log(logClass, "FetchMatchesAPICall#  called");
		JsonStrCallback onComplete = FetchMatchesJSON;

		string url = gf_base_api_url + "/match";
		// Each parameter is prefixed with '&', even the first. For example, fbRequestID "12" and
		// state "ended" give "/match?&fbRquestID=12&state=ended".
		if (fbRequestID != null || endState != null)
		{
			url += "?";
			url += fbRequestID != null ? "&fbRquestID=" + fbRequestID : string.Empty;
			url += endState != null ? "&state=" + endState : string.Empty;
		}

		GET(url, headers, onComplete, onCallbackComplete);
	}

	/// <summary>
	/// Sends a PATCH to "/match/{id}" using the caller's raw JSON. On success SelectACandidateJSON
	/// raises UserChoseCandidate with the id from the response.
	/// </summary>
	public void SelectACandidateAPICall(long matchId, string jsonRequest, UnityAction<string> onCallbackComplete)
	{
		Logger.Instance.Log(logClass, "SelectACandidateAPICall# called");
		LoadingSpinnerManager.Instance.ShowLoadingScreen("Selecting A Candidate...");
		JsonStrCallback onComplete = SelectACandidateJSON;
		headers.Add("X-HTTP-Method-Override", "PATCH");

		string url = gf_base_api_url + "/match/" + matchId;
		try
		{
			byte[] post = System.Text.Encoding.ASCII.GetBytes(jsonRequest.ToCharArray());
			POST(url, headers, post, onComplete, onCallbackComplete);
		}
		catch (IndexOutOfRangeException ex)
		{
			Logger.Instance.LogError(logClass, ex.Message);
		}
		headers.Remove("X-HTTP-Method-Override");
	}

	/// <summary>
	/// Unlike most calls it shows no loading screen, yet WaitForRequest still stops the spinner
	/// animation when the request finishes. The callback may be omitted.
	/// </summary>
	public void UpdateTilePositionAPICall(long matchId, string jsonRequest, UnityAction<string> onCallbackComplete = null)
	{
		Logger.Instance.Log(logClass, "UpdateTilePositionAPICall# called");
		JsonStrCallback onComplete = UpdateTilePositionJSON;
		headers.Add("X-HTTP-Method-Override", "PATCH");

		string url = gf_base_api_url + "/match/" + matchId;
		try
		{
			byte[] post = System.Text.Encoding.ASCII.GetBytes(jsonRequest.ToCharArray());
			POST(url, headers, post, onComplete, onCallbackComplete);
		}
		catch (IndexOutOfRangeException ex)
		{
			Logger.Instance.LogError(logClass, ex.Message);
		}
		headers.Remove("X-HTTP-Method-Override");
	}

	public void FetchPossibleCandidatesAPICall(long matchID, UnityAction<string> OnCallbackComplete)
	{
		LoadingSpinnerManager.Instance.ShowLoadingScreen("Fetching Possible Candidates...");
		Logger.Instance.Log(logClass, "FetchPossibleCandidatesAPICall# called");
		JsonStrCallback onComplete = GenericJSON;

		string url = gf_base_api_url + "/match/" + matchID + "/possible-candidates";
		GET(url, headers, onComplete, OnCallbackComplete);
	}

	public void FetchCandidatesAPICall(long matchID, UnityAction<string> onCallbackComplete)
	{
		LoadingSpinnerManager.Instance.ShowLoadingScreen("Fetching a Candidate...");
		Logger.Instance.Log(logClass, "FetchCandidatesAPICall# called");
		JsonStrCallback onComplete = GenericJSON;

		string url = gf_base_api_url + "/match/" + matchID + "/candidates";
		GET(url, headers, onComplete, onCallbackComplete);
	}

	/// <summary>
	/// This call and AskQuestionAPICall post to the same "/match/{id}/event" endpoint and share
	/// CreateEventJSON. They differ only in which node type is serialized, and neither shows a
	/// loading screen.
	/// </summary>
	public void CreateEventAPICall(long matchId, EventRequestNode eReqNode, UnityAction<string> onCallbackComplete)
	{
		Logger.Instance.Log(logClass, "CreateEventAPICall# called");
		JsonStrCallback onComplete = CreateEventJSON;

		string url = gf_base_api_url + "/match/" + matchId + "/event";
		try
		{
			byte[] post = System.Text.Encoding.ASCII.GetBytes(JsonUtility.ToJson(eReqNode).ToCharArray());
			POST(url, headers, post, onComplete, onCallbackComplete);
		}
		catch (IndexOutOfRangeException ex)
		{
			Logger.Instance.LogError(logClass, ex.Message);
		}
	}

	public void AskQuestionAPICall(long matchId, QuestionPostNode eReqNode, UnityAction<string> onCallbackComplete)
	{
		Logger.Instance.Log(logClass, "AskQuestionAPICall# called");
		JsonStrCallback onComplete = CreateEventJSON;

		string url = gf_base_api_url + "/match/" + matchId + "/event";
		try
		{
			byte[] post = System.Text.Encoding.ASCII.GetBytes(JsonUtility.ToJson(eReqNode).ToCharArray());
			POST(url, headers, post, onComplete, onCallbackComplete);
		}
		catch (IndexOutOfRangeException ex)
		{
			Logger.Instance.LogError(logClass, ex.Message);
		}
	}

	public void FetchMatchEventsAPICall(long matchId, string limit, string skip, UnityAction<string> onCallbackComplete)
	{
		Logger.Instance.Log(logClass, "FetchMatchEventsAPICall");
		JsonStrCallback onComplete = GenericJSON;

		string url = gf_base_api_url + "/match/" + matchId + "/event";
		// Query values are taken as strings and prefixed like the match query. For example, limit
		// "20" with skip null gives "/match/5/event?&limit=20".
		if (limit != null || skip != null)
		{
			url += "?";
			url += limit != null ? "&limit=" + limit : string.Empty;
			url += skip != null ? "&skip=" + skip : string.Empty;
		}
		GET(url, headers, onComplete, onCallbackComplete);
	}

	public void ResignMatchAPICall(long matchId, UnityAction<string> onCallbackComplete)
	{
		LoadingSpinnerManager.Instance.ShowLoadingScreen("Resigning Match...");
		Logger.Instance.Log(logClass, "ResignMatchAPICall");
		// ResignMatchJSON starts a fresh match fetch once the resign succeeds.
		JsonStrCallback onComplete = ResignMatchJSON;

		string url = gf_base_api_url + "/match/" + matchId + "/resign";

		Dictionary<string, object> dict = new Dictionary<string, object>();
		string output = Json.Serialize(dict);

		try
		{
			byte[] post = System.Text.Encoding.ASCII.GetBytes(output.ToCharArray());
			POST(url, headers, post, onComplete, onCallbackComplete);
		}
		catch (IndexOutOfRangeException ex)
		{
			Logger.Instance.LogError(logClass, ex.Message);
		}
	}

	public void DeleteMatchAPICall(long matchId, UnityAction<string> onCallbackComplete)
	{
		LoadingSpinnerManager.Instance.ShowLoadingScreen("Deleting Match...");
		Logger.Instance.Log(logClass, "DeleteMatchAPICall");
		JsonStrCallback onComplete = GenericJSON;
		// Sent as a POST with a DELETE override and an empty "{}" body. The override is removed
		// after the request is started.
		headers.Add("X-HTTP-Method-Override", "DELETE");
		string url = gf_base_api_url + "/match/" + matchId;

		Dictionary<string, object> dict = new Dictionary<string, object>();
		string output = Json.Serialize(dict);

		try
		{
			byte[] post = System.Text.Encoding.ASCII.GetBytes(output.ToCharArray());
			POST(url, headers, post, onComplete, onCallbackComplete);
		}
		catch (IndexOutOfRangeException ex)
		{
			Logger.Instance.LogError(logClass, ex.Message);
		}

		headers.Remove("X-HTTP-Method-Override");
	}

	public void AnswerAQuestionAPICall(long matchId, long eventId, EventRequestNode eReqNode, UnityAction<string> onCallbackComplete)
	{
		Logger.Instance.Log(logClass, "AnswerAQuestionAPICall# called");
		LoadingSpinnerManager.Instance.ShowLoadingScreen("Answering Question...");
		JsonStrCallback onComplete = AnswerAQuestionJSON;
		headers.Add("X-HTTP-Method-Override", "PATCH");

		// Targets one event, "/match/{matchId}/event/{eventId}". The node is serialized twice,
		// once for the log and once for the body.
		string url = gf_base_api_url + "/match/" + matchId + "/event/" + eventId;
		Logger.Instance.Log(logClass, "JsonUtility.ToJson(eReqNode): " + JsonUtility.ToJson(eReqNode));
		try
		{
			byte[] post = System.Text.Encoding.ASCII.GetBytes(JsonUtility.ToJson(eReqNode).ToCharArray());
			POST(url, headers, post, onComplete, onCallbackComplete);
		}
		catch (IndexOutOfRangeException ex)
		{
			Logger.Instance.LogError(logClass, ex.Message);
		}
		headers.Remove("X-HTTP-Method-Override");
	}

	//*************************************************************************************

	WWW GET(string url, Dictionary<string, string> headers, JsonStrCallback onComplete, UnityAction<string> onCallbackComplete)
	{
		WWW www = new WWW(url, null, headers);
		MonoSingleton<GuessFriendsAPI>.Instance.StartCoroutine(WaitForRequest("GET", www, onComplete, onCallbackComplete));
		
		return www;
	}

	WWW POST(string url, Dictionary<string, string> headers, byte[] post, JsonStrCallback onComplete, UnityAction<string> onCallbackComplete)
	{
		WWW www = new WWW(url, post, headers);

		MonoSingleton<GuessFriendsAPI>.Instance.StartCoroutine(WaitForRequest("POST", www, onComplete, onCallbackComplete));
		return www;
	}

	WWW POST(string url, Dictionary<string, string> headers, JsonStrCallback onComplete, UnityAction<string> onCallbackComplete)
	{
		WWW www = new WWW(url, null, headers);
		MonoSingleton<GuessFriendsAPI>.Instance.StartCoroutine(WaitForRequest("POST", www, onComplete, onCallbackComplete));
		return www;
	}

	/// <summary>
	/// The method string is not used inside this coroutine.
	/// </summary>
	IEnumerator WaitForRequest(string method, WWW www, JsonStrCallback OnComplete, UnityAction<string> onCallbackComplete)
	{
		// Yielding the WWW suspends the coroutine until the download finishes or fails.
		yield return www;

		LoadingSpinnerManager.Instance.StopCircleFillAnimation();

		// check for errors
		if (www.error == null)
		{
			// Only this branch passes real text. Every parse callback here returns early on an
			// empty string, so on an HTTP error the caller's callback is never invoked.
			OnComplete(www.text, onCallbackComplete);
		}
		else
		{
			Logger.Instance.Log(logClass, "WhoDatAPI WWW Error: " + www.error);
			// The error prompt is built before the parse callback runs with an empty string.
			ErrorHandler(www);
			OnComplete(string.Empty, onCallbackComplete);
		}
	}

	//*********************************

	void ErrorHandler(WWW www)
	{
		string fullClassName = logClass + "_ErrorHandler";
		string errorText = GFConstants.GFAPIErrorMessages.errorUnknown;
		UnityAction yesDelegate = m_PromptPanelManager.ClosePanel;
		string respStatus = ReadStatusFromHeader(www.responseHeaders);
		Logger.Instance.Log(fullClassName, string.Format("respStatus={0}", respStatus));
		if (respStatus.Contains("400"))
		{
			errorText = GFConstants.GFAPIErrorMessages.error400;
			yesDelegate = m_PromptPanelManager.ClosePanel;
		}
		else if (respStatus.Contains("401"))
		{
			errorText = GFConstants.GFAPIErrorMessages.error401;
			// Assigning the event captures its subscribers at this moment, so handlers added later
			// are not called.
			yesDelegate = GuessFriendsLoggedOut;
		}
		else if (respStatus.Contains("403"))
		{
			errorText = GFConstants.GFAPIErrorMessages.error403;
			yesDelegate = m_PromptPanelManager.ClosePanel;
		}
		else if (respStatus.Contains("404"))
		{
			errorText = GFConstants.GFAPIErrorMessages.error404;
			yesDelegate = m_PromptPanelManager.ClosePanel;
		}
		else if (respStatus.Contains("500"))
		{
			errorText = GFConstants.GFAPIErrorMessages.error500;
			yesDelegate = m_PromptPanelManager.ClosePanel;
		}
		else if (respStatus.Contains("503"))
		{
			errorText = GFConstants.GFAPIErrorMessages.error503;
			yesDelegate = m_PromptPanelManager.ClosePanel;
		}
		else
		{
			Logger.Instance.LogError(fullClassName, string.Format("Unknown respStatus={0}", respStatus));
		}
		displayError(errorText, yesDelegate);
	}

	/// <summary>
	/// Keys are compared in upper case, so "status" and "STATUS" both match, and the last matching
	/// key wins. With no such key the result is empty, so ErrorHandler falls to its unknown branch.
	/// </summary>
	string ReadStatusFromHeader(Dictionary<string, string> headers)
	{
		string fullClassName = logClass + "_ReadStatusFromHeader";
		string status = string.Empty;
		foreach (KeyValuePair<string, string> kvPair in headers)
		{
			if (kvPair.Key.ToUpper().Equals("STATUS"))
			{
				Logger.Instance.Log(fullClassName, string.Format("key={0}, value={1}", kvPair.Key, kvPair.Value));
				status = kvPair.Value;
			}
		}

		return status;
	}

	void displayError(string errorText, UnityAction YesAction)
	{
		// The prompt gets only a Yes action. The two nulls leave its other arguments unset.
		m_PromptPanelManager.BuildPromptModal(errorText, null, YesAction, null);
	}

	//**********************************

	void GetConfigJSON(string result, UnityAction<string> OnComplete)
	{
		if (string.IsNullOrEmpty(result)) return;

		GuessFriendsJsonResponse.ConfigInfo response = GuessFriendsJsonResponse.ConfigInfo.CreateFromJSON(result);

		gf_base_api_url = response.data.baseURL;

		// System.Version parses dotted strings such as "1.2.3", so these fields must be in that
		// form.
		Version minVersion = new Version(response.data.version.android.minVersion);
		Version currentVersion = new Version(response.data.version.android.currentVersion);

		PlayerPrefs.SetString(GFConstants.Session.gf_howtourl_key, response.data.howToURL);
		PlayerPrefs.SetString(GFConstants.Session.gf_sharemessage_key, response.data.shareMessage.android.message);
		PlayerPrefs.SetString(GFConstants.Session.gf_shareurl_key, response.data.shareMessage.android.url);

		UnityAction loginDelegate = () => { LoginAPICall(AccessToken.CurrentAccessToken.UserId, null); };
		// Same login as loginDelegate, but it shows the announcement banner first.
		UnityAction buttonNoPress = () => {
			MonoSingleton<MatchViewerUI>.Instance.AnnouncementBannerSetActive(true);

			LoginAPICall(AccessToken.CurrentAccessToken.UserId, null);
		};
		// This path only shows the must-update prompt and never starts a login.
		UnityAction updateDelegate = () => {
			UnityAction closeDelegate = m_PromptPanelManager.ClosePanel;
			m_PromptPanelManager.BuildPromptModal(string.Format("You must get the latest Guess Friends to continue!"), null, closeDelegate, null);
		};
		VersionChecker.GuessFriendsVersionCheck(minVersion, currentVersion, loginDelegate, buttonNoPress, updateDelegate);

		if (OnComplete != null) OnComplete(result);
	}

	void LoginJSON(string result, UnityAction<string> OnComplete)
	{
		if (string.IsNullOrEmpty(result))
		{
			Logger.Instance.LogError(logClass, "Empty or Invalid JSON returned.");
			return;
		}
		// Firebase setup is skipped in the editor. Outside it, setup runs before the token is
		// checked, so it also runs when login is refused.
		if (!Application.isEditor)
			FirebaseUnity.Instance.SetupFirebase();

		GuessFriendsJsonResponse.LoginInfo response = GuessFriendsJsonResponse.LoginInfo.CreateFromJSON(result);
		// A token means success: the token and user id are stored, the header is set, analytics is
		// updated and the game menu is shown. Otherwise a reason is shown in a prompt. With
		// neither, nothing happens except the caller's callback.
		if (!string.IsNullOrEmpty(response.token))
		{
			PlayerPrefs.SetString(GFConstants.Session.gf_accesstoken_key, response.token);
			PlayerPrefs.SetString(GFConstants.Session.gf_id_key, response.user.id.ToString());

			// The token is read back from PlayerPrefs, which now holds the same value just stored.
			AddAuthToken(PlayerPrefs.GetString(GFConstants.Session.gf_accesstoken_key, string.Empty));

			Analytics.UpdateUserFacebookID(AccessToken.CurrentAccessToken.UserId);
			Analytics.TrackGuessFriendsLoginComplete();

			MonoSingleton<ScreenStateMachine>.Instance.ShowGameMenuPanel();
		}
		else if (!string.IsNullOrEmpty(response.reason))
		{
			UnityAction closeDelegate = m_PromptPanelManager.ClosePanel;
			m_PromptPanelManager.BuildPromptModal(string.Format("We've encountered an error: \n{0}", response.reason), null, closeDelegate, null);

		}
		if (OnComplete != null) OnComplete(result);
	}

	void GenericJSON(string result, UnityAction<string> OnComplete)
	{
		if (string.IsNullOrEmpty(result)) return;

		if (OnComplete != null) OnComplete(result);
	}

	void CreateEventJSON(string result, UnityAction<string> OnComplete)
	{
		if (string.IsNullOrEmpty(result))
		{
			Logger.Instance.LogError(logClass, "Empty or Invalid JSON returned.");
			return;
		}

		// The response's type field selects the matching user event. A known type with no
		// subscribers raises nothing, and an unknown type is logged, but the caller's callback
		// still runs in both cases.
		EventNode node = JsonUtility.FromJson<EventNode>(result);
		Dictionary<string, UnityAction<EventNode>> dict = new Dictionary<string, UnityAction<EventNode>>();
		dict.Add(GFConstants.eventTypeChat, UserSentChat);
		dict.Add(GFConstants.eventTypeQuestion, UserSentQuestion);
		dict.Add(GFConstants.eventTypeGuess, UserSentGuess);
		dict.Add(GFConstants.eventTypeAnswer, UserSentAnswer);

		if (dict.ContainsKey(node.type))
		{
			if (dict[node.type] != null)
				dict[node.type].Invoke(node);
		}
		else
		{
			Logger.Instance.LogError(logClass, "GuessFriendsAPI.CreateEventJSON# unknown event type= " + node.type);
		}
		if (OnComplete != null) OnComplete(result);
	}

	void ResignMatchJSON(string result, UnityAction<string> onCallbackComplete)
	{
		if (string.IsNullOrEmpty(result))
		{
			Logger.Instance.LogError(logClass, "Empty or Invalid JSON returned.");
			return;
		}
		// fetch NEW matches.  Always.
		FetchMatchesAPICall(null, null, null);
		if (onCallbackComplete != null) onCallbackComplete(result);
	}

	void FetchMatchesJSON(string result, UnityAction<string> onCallbackComplete)
	{
		if (string.IsNullOrEmpty(result))
		{
			Logger.Instance.LogError(logClass, "Empty or Invalid JSON returned.");
			return;
		}
		// MatchViewerUI receives the raw JSON text and parses it itself.
		MonoSingleton<MatchViewerUI>.Instance.PopulateMatches(result);

		if (onCallbackComplete != null) onCallbackComplete(result);
	}

	void SelectACandidateJSON(string result, UnityAction<string> onCallbackComplete)
	{
		if (string.IsNullOrEmpty(result))
		{
			Logger.Instance.LogError(logClass, "Empty or Invalid JSON returned.");
			return;
		}
		GuessFriendsJsonResponse.SelectACandidateInfo info = GuessFriendsJsonResponse.SelectACandidateInfo.CreateFromJSON(result);
		// The candidate id comes from the response, not from the request JSON.
		if (UserChoseCandidate != null) UserChoseCandidate(info.id);
		if (onCallbackComplete != null) onCallbackComplete(result);
	}

	void UpdateTilePositionJSON(string result, UnityAction<string> OnCallbackComplete)
	{
		if (string.IsNullOrEmpty(result)) return;
		if (OnCallbackComplete != null) OnCallbackComplete(result);
	}

	void AnswerAQuestionJSON(string result, UnityAction<string> onCallbackComplete)
	{
		if (string.IsNullOrEmpty(result))
		{
			Logger.Instance.LogError(logClass, "Empty or Invalid JSON returned.");
			return;
		}
		EventNode node = JsonUtility.FromJson<EventNode>(result);
		// Raises UserSentAnswer directly, without the type lookup used in CreateEventJSON.
		if (UserSentAnswer != null) UserSentAnswer(node);
		if (onCallbackComplete != null) onCallbackComplete(result);
	}

}
