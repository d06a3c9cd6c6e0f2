// Jobs 12 to 22: the end of a match, pushes, settings, tutorial, top bar, ads, pictures, errors;
// each through the host's scene as a player plays it, the opponent acting through the server.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Firebase.Messaging;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndgameTests
{
	[Fact]
	public void FinalGuessEndsTheMatchAndRevealsTheRealFriend()
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		long matchId = MatchOnPlayersTurn(play, bo);
		play.SignIn();
		OpenMatch(play);
		play.Tap("guessTabButton");
		play.Tap("sendGuessButton");
		play.See("Select a friend first!");
		play.Answer("Ok");
		play.Call("Tile 2", "OnTileTapped");
		play.See("guessSlidingPanel/friendName: " + Candidate(bo, matchId, 2));
		play.Tap("sendGuessButton");
		play.See("Make " + Candidate(bo, matchId, 2) + " Your Final Guess?");
		play.Answer("Ok");
		play.See("guessedLabel: You Guessed");
		play.See("winnerSecretNameText: " + Candidate(bo, matchId, 0));
		Assert.Contains("loserNameText: Ann", play.Screen);
		Assert.Equal(GFConstants.defaultRedXIconPath, Any<Image>("stampImage").sprite.texture.name);
		Assert.Equal(-1, Any<TileCellView>("guessedTile").profilePic.uvRect.height);
		JObject match = bo.Match(matchId);
		Assert.Equal(("ended", bo.Id), ((string)match["endState"], (long)match["winner"]));
		play.Tap("playAgainButton");
		play.See("Friend Invites Successfully Sent!");
		Assert.Equal(2, bo.Send("GET", "/match")["data"].Count());
	}

	[Theory]
	[InlineData("guess", "loserNameText: Bo", "ended")]
	[InlineData("resign", "loserNameText: Bo", "resigned")]
	[InlineData("reject", "Match Invite was Declined.", "rejected")]
	public void TheMatchEndsOnTheOtherSide(string ending, string seen, string endState)
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		long matchId = ending == "reject" ? (long)new Opponent(play.Me).Invite(play.Friend)["id"] : StartedMatch(play, bo);
		play.SignIn();
		if (ending == "reject") TapRow(play); else OpenMatch(play);
		play.See("centerText: Bo");
		if (ending == "guess") Guess(bo, matchId, 3);
		else bo.Send("POST", "/match/" + matchId + "/resign");
		play.See(seen);
		Assert.Equal(ending == "guess", play.Screen.Contains("guessedLabel: They Guessed"));
		Assert.Equal(endState, (string)bo.Match(matchId)["endState"]);
	}

	[Theory]
	[InlineData("resign", "Forfeit this match?", "resigned")]
	[InlineData("reject", "Reject this match invite?", "rejected")]
	[InlineData("delete", "Delete this match from history?", null)]
	public void SwipingARowEndsOrHidesItsMatch(string option, string prompt, string endState)
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		long matchId = option == "reject" ? (long)bo.Invite(play.Me)["id"] : StartedMatch(play, bo);
		if (option == "delete") bo.Send("POST", "/match/" + matchId + "/resign");
		play.SignIn();
		play.See("[Match Cell] Bo/friendName");
		play.Scroll("[Match Cell] Bo/horizontalScrollbar", 0.5f);
		play.See(prompt);
		play.Answer("Ok");
		var me = new Opponent(play.Me);
		if (endState != null) play.See("[Match Cell] Bo/matchInfo: " + GFConstants.MatchCallToAction.ended);
		else play.Until(() => !play.Screen.Contains("[Match Cell] Bo") && me.Send("GET", "/match")["data"].Count() == 0, "the row and match gone");
		if (endState != null) Assert.Equal(endState, (string)me.Match(matchId)["endState"]);
	}

	[Theory]
	[InlineData("invite", "Bo invited you to play!", "Join Game!", "[button] selectButton")]
	[InlineData("silent", "Opponent Chose Their Player!", "Go!", "[button] selectButton")]
	[InlineData("question", "Bo asked: Is it a girl?", "Go!", "dialogText: Is it a girl?")]
	[InlineData("guess", "Bo made a guess", "See The Results!", "guessedLabel: They Guessed")]
	[InlineData("resign", "Bo resigned", "Ok!", "matchInfo: Ended Match!")]
	public void PushesForAnotherMatchPromptAndOpenIt(string type, string message, string button, string then)
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		long matchId = type == "invite" ? 0 : type == "silent" ? (long)bo.Invite(play.Me)["id"] : StartedMatch(play, bo);
		play.SignIn();
		var me = new Opponent(play.Me);
		play.Until(() => ((string)me.Send("PATCH", "/user", new JObject())["pushToken"]).Length > 0, "the push token on the server");
		if (type == "invite") bo.Invite(play.Me);
		else if (type == "silent") bo.Choose(matchId, 0);
		else if (type == "question") bo.Ask(matchId, "Is it a girl?");
		else if (type == "guess") Guess(bo, matchId, 3);
		else bo.Send("POST", "/match/" + matchId + "/resign");
		play.See("messageText: " + message);
		play.See("[Match Cell] Bo/matchInfo");
		play.Answer(button);
		play.See(then);
	}

	[Fact]
	public void PushesOfUnknownTypeAreLoggedAndThoseWithoutAMatchDropped()
	{
		using var printed = new Printed();
		using var play = new Play();
		play.SignIn();
		Push(("match", "12"), ("type", "party"), ("alert", "Party!"));
		Push(("type", "invite"), ("alert", "Bo invited you to play!"));
		play.Wait(1);
		Assert.Contains("unknown notification type= party", printed.Text);
		Assert.Contains("match value was empty or invalid", printed.Text);
		Assert.DoesNotContain("Bo invited you to play!", play.Screen);
	}

	[Fact]
	public void SettingsAreKeptForTheNextStartAndSignOutClearsTheToken()
	{
		using var printed = new Printed();
		using var forget = new Undo(ForgetLanguage);
		using var play = new Play();
		play.SignIn();
		play.Tap("settingsButton");
		play.See("userName: Ann");
		Assert.Contains("versionVal: version 1.0.0", play.Screen);
		play.Until(() => Picture("userProfilePic") != null, "the player's picture");
		play.Scroll("musicVolumeSlider", 0.25f);
		play.Scroll("sfxVolumeSlider", 0.75f);
		play.Call("SettingsPanelUI", "OnLanguageValueChanged", "1");
		play.See("settings_title: Ajustes");
		foreach (string page in new[] { "termsButton", "privacyButton", "aboutButton" }) play.Tap(page);
		Assert.Contains("OpenURL: " + GFConstants.Urls.terms_and_conditions + "\nOpenURL: " + GFConstants.Urls.privacy_policy + "\nOpenURL: " + GFConstants.Urls.about, printed.Text);
		play.Tap("backButton");
		play.See("[button] inviteButton");
		ForgetLanguage();
		play.Start();
		play.SignIn();
		play.See("invite_friends: Invitar amigos");
		Assert.Equal((0.25f, 0.75f), (AudioManager.Instance.musicAudioSource.volume, AudioManager.Instance.sfxAudioSource.volume));
		play.Tap("settingsButton");
		play.Tap("logoutButton");
		play.See("logoutButton/label: Login");
		Assert.DoesNotContain("userName: Ann", play.Screen);
		Assert.Equal("", PlayerPrefs.GetString(GFConstants.Session.gf_accesstoken_key));
	}

	[Fact]
	public void TutorialCoversTheFirstMatchOnce()
	{
		using var play = new Play();
		StartedMatch(play, new Opponent(play.Friend));
		play.SignIn();
		TapRow(play);
		play.See("infoText: A game about your friends!");
		Assert.DoesNotContain("centerText: Bo", play.Screen);
		play.Scroll("tutorialOverlay/myScroller", 3 * Screen.width);
		play.See("guess your opponent’s secret friend");
		play.Tap("gotItButton");
		play.Until(() => SceneInput.Find("tutorialOverlay") == null, "the tutorial faded out");
		play.See("centerText: Bo");
		play.Start();
		play.SignIn();
		TapRow(play);
		play.Until(() => SceneInput.Find("Tile 0") != null, "the board laid out");
		Assert.Null(SceneInput.Find("tutorialOverlay"));
	}

	[Theory]
	[InlineData("Android", "Android intent: android.intent.action.SEND text/plain EXTRA_SUBJECT=Can you guess which friend I picked? Come and play! EXTRA_TEXT=Can you guess which friend I picked? Come and play!\\nhttp://www.gamesite.example")]
	[InlineData("LinuxPlayer", "[TopBarController] Platform not Android. Not performing share action.")]
	public void TopBarShowsTheOpponentSharesAndGoesBack(string platform, string shared)
	{
		using var printed = new Printed();
		using var play = new Play("UNITY_PLATFORM=" + platform);
		StartedMatch(play, new Opponent(play.Friend));
		play.SignIn();
		OpenMatch(play);
		play.See("topBar/centerText: Bo");
		play.Until(() => Picture("profilePic") != null, "the opponent's picture");
		play.Tap("shareButton");
		Assert.Contains(shared, printed.Text);
		play.Tap("backButton");
		play.See("[button] inviteButton");
		Assert.DoesNotContain("centerText: Bo", play.Screen);
	}

	[Fact]
	public void AdsWithoutFillRetryThreeTimesThenTrackTheFailure()
	{
		using var printed = new Printed();
		using var play = new Play("UNITY_PLATFORM=Android", "ADS_NO_FILL=1");
		var bo = new Opponent(play.Friend);
		long matchId = MatchOnPlayersTurn(play, bo);
		play.SignIn();
		OpenMatch(play);
		play.Tap("askQuestionTabButton");
		play.Type("keyboard", "Is it a girl?");
		play.Answer("Ask This Question!");
		play.Until(() => printed.Text.Contains("interstitial_ad_failed"), "the interstitial given up");
		Guess(bo, matchId, 3);
		play.Until(() => printed.Text.Contains("banner_ad_failed"), "the results banner given up");
		Assert.Contains("[Analytics] Event: question_asked (question=Is it a girl?)", printed.Text);
		foreach (string ad in new[] { "Interstitial", "Banner" })
			Assert.Equal(3, printed.Text.Split('\n').Count(line => line.StartsWith("[FB" + ad + "Ad_RetryLoad" + ad + "] Retry Count = ")));
		Assert.Contains("interstitial_ad_failed (placement_id=" + GFConstants.AudienceNetworkAds.ingamequestion_interstitial_ad_placement_id + ")", printed.Text);
		Assert.Contains("banner_ad_failed (placement_id=" + GFConstants.AudienceNetworkAds.endofgame_banner_ad_placement_id + ")", printed.Text);
	}

	[Fact]
	public void PicturesAreReadFromDiskDownloadedWhenStaleAndSwept()
	{
		using var play = new Play();
		StartedMatch(play, new Opponent(play.Friend));
		string row = CachedPicture("graph.facebook.com_" + play.Friend + "_picture_type=large", DateTime.UtcNow);
		string profile = CachedPicture("graph.facebook.com_" + play.Me + "_picture", DateTime.UtcNow.AddYears(-2));
		play.SignIn();
		play.Until(() => Picture("[Match Cell] Bo/profilePic") != null, "the row picture");
		Assert.Equal(3, Picture("[Match Cell] Bo/profilePic").texture.width);
		play.Tap("settingsButton");
		play.Until(() => Picture("userProfilePic") != null && File.Exists(profile) && new FileInfo(profile).Length > 24, "the profile picture downloaded");
		Assert.Equal(1, Picture("userProfilePic").texture.width);
		for (int i = 0; i < 60; i++) Filler(i);
		play.Start();
		play.Until(() => Directory.GetFiles(Application.persistentDataPath, "filler *").Length == 10, "the oldest files swept");
		Assert.True(File.Exists(row) && File.Exists(profile));
	}

	[Fact]
	public void HowToPlayOpensTheConfiguredPage()
	{
		using var printed = new Printed();
		using var play = new Play();
		play.SignIn();
		play.Tap("howToPlayButton");
		Assert.Contains("OpenURL: http://www.gamesite.example/how-to-play.html", printed.Text);
	}

	[Theory]
	[InlineData(400, "That request didn't make it through. Please try again.")]
	[InlineData(401, "You may be logged in on another device. Please sign back in.")]
	[InlineData(403, "An invalid move has been detected. Please refresh the match.")]
	[InlineData(404, "We couldn't find what you were looking for. Please try again")]
	[InlineData(500, "The server may be feeling under the weather. Please try again later.")]
	[InlineData(503, "The server is likely having an issue. How embarassing. Please try again later.")]
	public void ServerErrorsShowTheirMessages(int status, string message)
	{
		using var failing = new FailingServer(status);
		using var play = new Play("GAME_SERVER_URL=" + failing.Url);
		play.See("messageText: " + message);
		play.Answer("Ok");
		Assert.Equal(status == 401, !Facebook.Unity.FB.IsLoggedIn);
	}

	#region Helpers

	/// <summary>
	/// Bo invites the player and both choose: the first and second candidate.
	/// </summary>
	static long StartedMatch(Play play, Opponent bo)
	{
		long matchId = (long)bo.Invite(play.Me)["id"];
		bo.Choose(matchId, 0);
		new Opponent(play.Me).Choose(matchId, 1, "challengerCandidate");
		return matchId;
	}

	/// <summary>
	/// A started match where Bo asked and the player answered: the player may ask or guess.
	/// </summary>
	static long MatchOnPlayersTurn(Play play, Opponent bo)
	{
		long matchId = StartedMatch(play, bo);
		new Opponent(play.Me).Reply(matchId, (long)bo.Ask(matchId, "Is it a boy?")["id"], "no");
		return matchId;
	}

	static void TapRow(Play play)
	{
		play.See("[Match Cell] Bo/matchInfo");
		play.Call("[Match Cell] Bo", "OnClick");
	}

	static void OpenMatch(Play play)
	{
		TapRow(play);
		play.See("[button] gotItButton");
		play.Tap("gotItButton");
	}

	static string Candidate(Opponent bo, long matchId, int index) =>
		(string)bo.Send("GET", "/match/" + matchId + "/candidates")["data"][index]["name"];

	static void Guess(Opponent bo, long matchId, int index)
	{
		long id = (long)bo.Send("GET", "/match/" + matchId + "/candidates")["data"][index]["id"];
		bo.Send("POST", "/match/" + matchId + "/event", new JObject { ["type"] = "guess", ["guess"] = id });
	}

	/// <summary>
	/// A Firebase message with the given data, raised as the service raises it.
	/// </summary>
	static void Push(params (string key, string value)[] data)
	{
		const BindingFlags any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
		var notification = Activator.CreateInstance(typeof(FirebaseNotification), any, null, new object[] { "", "" }, null);
		var message = Activator.CreateInstance(typeof(FirebaseMessage), any, null,
			new[] { data.ToDictionary(d => d.key, d => d.value), notification }, null);
		typeof(FirebaseMessaging).GetMethod("RaiseMessageReceived", any).Invoke(null, new[] { message });
	}

	/// <summary>
	/// Forgets the language chosen, as a new process of the app would.
	/// </summary>
	static void ForgetLanguage() =>
		typeof(LocalizationText).GetField("language", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

	static Sprite Picture(string name) => SceneInput.Find(name)?.GetComponent<Image>().sprite;

	/// <summary>
	/// The part of that name, shown or not.
	/// </summary>
	static T Any<T>(string name) where T : Component => EngineLoop.AllObjects.First(o => o != null && o.name == name).GetComponent<T>();

	/// <summary>
	/// A 3-pixel-wide picture in the cache, as far as the engine reads a PNG (the server's are 1 wide).
	/// </summary>
	static string CachedPicture(string name, DateTime written)
	{
		string path = Path.Combine(Application.persistentDataPath, name);
		File.WriteAllBytes(path, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 3, 0, 0, 0, 3 });
		File.SetLastWriteTimeUtc(path, written);
		return path;
	}

	/// <summary>
	/// One megabyte that takes no disk space, written a month before now, the older the higher i.
	/// </summary>
	static void Filler(int i)
	{
		string path = Path.Combine(Application.persistentDataPath, "filler " + i);
		using (var file = File.Create(path)) file.SetLength(1 << 20);
		File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddDays(-30).AddMinutes(-i));
	}

	/// <summary>
	/// What the game prints to standard output (log lines, analytics, URLs) while it lives.
	/// </summary>
	sealed class Printed : IDisposable
	{
		readonly TextWriter original = Console.Out;
		readonly StringWriter copy = new StringWriter();

		public Printed() => Console.SetOut(TextWriter.Synchronized(copy));

		public string Text => copy.ToString();

		public void Dispose() => Console.SetOut(original);
	}

	sealed class Undo : IDisposable
	{
		readonly Action action;
		public Undo(Action action) => this.action = action;
		public void Dispose() => action();
	}

	/// <summary>
	/// A server that answers every request with one status, for the player's requests to fail.
	/// </summary>
	sealed class FailingServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly string Url;

		public FailingServer(int status)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			new Thread(() =>
			{
				try { while (true) { HttpListenerContext context = listener.GetContext(); context.Response.StatusCode = status; context.Response.Close(); } }
				catch (Exception) { } // closed
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", Play.Server.Url);
			listener.Close();
		}
	}

	#endregion
}
