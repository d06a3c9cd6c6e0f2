// The end of a match, pushes, settings, tutorial, top bar, ads, pictures, errors;
// each through the host's scene as a player plays it, the opponent acting through the server.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndgameTests
{
	/// <summary>
	/// The player guesses wrong on purpose. The expectations make Bo's secret candidate 0, so
	/// tapping Tile 2 sends another id, and the server's guess branch ends the match with Bo as the
	/// winner.
	/// </summary>
	[Fact]
	public void FinalGuessEndsTheMatchAndRevealsTheRealFriend()
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		long matchId = MatchOnPlayersTurn(play, bo);
		play.SignIn();
		play.OpenMatch();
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
		// The red X stamp and a guessed tile whose picture has a UV height of -1 are what the
		// result screen must show for a wrong guess.
		Assert.Equal(GFConstants.defaultRedXIconPath, Any<Image>("stampImage").sprite.texture.name);
		Assert.Equal(-1, Any<TileCellView>("guessedTile").profilePic.uvRect.height);
		JObject match = bo.Match(matchId);
		Assert.Equal(("ended", bo.Id), ((string)match["endState"], (long)match["winner"]));
		play.Tap("playAgainButton");
		play.See("Friend Invites Successfully Sent!");
		// Bo's list holds two matches: the ended one and the invite Play Again just sent. Because
		// Bo's account already exists, the server makes him challenger of the new match at once,
		// so it is listed for him too.
		Assert.Equal(2, bo.Send("GET", "/match")["data"].Count());
	}

	/// <summary>
	/// In the reject case the match is the player's own invite, made through the server with the
	/// player's account. Bo is then challenger with no candidate, so the server stores his resign
	/// request as rejected. After a started match, the same request is stored as resigned.
	/// </summary>
	[Theory]
	[InlineData("guess", "loserNameText: Bo", "ended")]
	[InlineData("resign", "loserNameText: Bo", "resigned")]
	[InlineData("reject", "Match Invite was Declined.", "rejected")]
	public void TheMatchEndsOnTheOtherSide(string ending, string seen, string endState)
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		long matchId = ending == "reject" ? (long)new Opponent(play.Me).Invite(play.Friend)["id"] : play.StartedMatch(bo);
		play.SignIn();
		if (ending == "reject") play.TapRow(); else play.OpenMatch();
		play.See("centerText: Bo");
		// The expected loser is Bo in every case, so candidate 3 is taken not to be the player's
		// secret.
		if (ending == "guess") bo.Guess(matchId, 3);
		else bo.Send("POST", "/match/" + matchId + "/resign");
		play.See(seen);
		Assert.Equal(ending == "guess", play.Screen.Contains("guessedLabel: They Guessed"));
		Assert.Equal(endState, (string)bo.Match(matchId)["endState"]);
	}

	/// <summary>
	/// A second match, with Cy, checks that the chat log does not reappear when a different board
	/// opens after the first match ends.
	/// </summary>
	[Fact]
	public void AChatLogLeftOpenClosesWithTheBoard()
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		long matchId = play.StartedMatch(bo);
		play.StartedMatch(new Opponent(play.OtherFriend));
		play.SignIn();
		play.OpenMatch();
		play.Tap("chatButton");
		bo.Chat(matchId, "Hi Ann");
		// Bo's chat arrives while the log is open, and the badge must count it.
		play.See("chatBadgeText: 1");
		// Bo's guess ends the match while the log is still open. The checks that follow look for
		// the send button on the result screen, on the match list and on Cy's board.
		bo.Guess(matchId, 3);
		play.See("loserNameText: Bo");
		Assert.DoesNotContain("chatSendButton", play.Screen);
		play.Tap("finishButton");
		play.Tap("backButton");
		play.See("[button] inviteButton");
		Assert.DoesNotContain("chatSendButton", play.Screen);
		Assert.DoesNotContain("chatBadgeText", play.Screen);
		play.TapRow("Cy");
		play.See("centerText: Cy");
		Assert.DoesNotContain("chatSendButton", play.Screen);
	}

	/// <summary>
	/// The swipe offers the server's resign option for the player. It is reject while the player is
	/// an invited challenger without a candidate, resign in a running match, and delete once the
	/// match has ended, which is why Bo resigns first in the delete case.
	/// </summary>
	[Theory]
	[InlineData("resign", "Forfeit this match?", "resigned")]
	[InlineData("reject", "Reject this match invite?", "rejected")]
	[InlineData("delete", "Delete this match from history?", null)]
	public void SwipingARowEndsOrHidesItsMatch(string option, string prompt, string endState)
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		long matchId = option == "reject" ? (long)bo.Invite(play.Me)["id"] : play.StartedMatch(bo);
		if (option == "delete") bo.Send("POST", "/match/" + matchId + "/resign");
		play.SignIn();
		play.See("[Match Cell] Bo/friendName");
		play.Scroll("[Match Cell] Bo/horizontalScrollbar", 0.5f);
		play.See(prompt);
		// Cancelling and then swiping again checks that a dismissed prompt can be raised a second
		// time on the same row.
		play.Answer("Cancel");
		play.Wait(0.1f);
		play.Scroll("[Match Cell] Bo/horizontalScrollbar", 0.5f);
		play.See(prompt);
		play.Answer("Ok");
		var me = new Opponent(play.Me);
		// Delete only adds the player to the match's deleted set on the server, so its end state
		// is left as it was. What must change is that the row goes and the player's match list
		// comes back empty.
		if (endState != null) play.See("[Match Cell] Bo/matchInfo: " + GFConstants.MatchCallToAction.ended);
		else play.Until(() => !play.Screen.Contains("[Match Cell] Bo") && me.Send("GET", "/match")["data"].Count() == 0, "the row and match gone");
		// The end state is read through the player's own account, which is also in the match.
		if (endState != null) Assert.Equal(endState, (string)me.Match(matchId)["endState"]);
	}

	/// <summary>
	/// The push token is sent before Bo acts because the server queues a push only for a user who
	/// has a push token; for a user without one it only raises the badge.
	/// </summary>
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
		// For an invite the match does not exist yet, so the id stays 0. The silent case needs
		// Bo's own invite, so that his candidate choice is what the server pushes to the player.
		long matchId = type == "invite" ? 0 : type == "silent" ? (long)bo.Invite(play.Me)["id"] : play.StartedMatch(bo);
		play.SignIn();
		play.PushTokenSent();
		if (type == "invite") bo.Invite(play.Me);
		else if (type == "silent") bo.Choose(matchId, 0);
		else if (type == "question") bo.Ask(matchId, "Is it a girl?");
		else if (type == "guess") bo.Guess(matchId, 3);
		else bo.Send("POST", "/match/" + matchId + "/resign");
		play.See("messageText: " + message);
		play.See("[Match Cell] Bo/matchInfo");
		play.Answer(button);
		play.See(then);
	}

	/// <summary>
	/// The Undo resets the static language when the test ends, even on failure, so a later test
	/// does not start with Spanish. The value "1" is the language whose labels are Spanish, as the
	/// titles checked show.
	/// </summary>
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
		// The three pages must open in the order they were tapped, each as its own OpenURL line.
		Assert.Contains("OpenURL: " + GFConstants.Urls.terms_and_conditions + "\nOpenURL: " + GFConstants.Urls.privacy_policy + "\nOpenURL: " + GFConstants.Urls.about, printed.Text);
		play.Tap("backButton");
		play.See("[button] inviteButton");
		// Clearing the cached language before Start means the Spanish labels after the restart can
		// only come from the stored setting.
		ForgetLanguage();
		play.Start();
		play.SignIn();
		play.See("invite_friends: Invitar amigos");
		// The volumes read back after the restart are the slider values set before it.
		Assert.Equal((0.25f, 0.75f), (AudioManager.Instance.musicAudioSource.volume, AudioManager.Instance.sfxAudioSource.volume));
		play.Tap("settingsButton");
		play.Tap("logoutButton");
		play.See("logoutButton/label: Login");
		Assert.DoesNotContain("userName: Ann", play.Screen);
		// GetString gives "" for a key that is missing as well as for an empty one, so this checks
		// only that no token is left.
		Assert.Equal("", PlayerPrefs.GetString(GFConstants.Session.gf_accesstoken_key));
	}

	/// <summary>
	/// The panel is inactive while sign-in happens and is turned on only afterwards. This checks
	/// that it still fills in the player the first time it is shown.
	/// </summary>
	[Fact]
	public void ASettingsPanelFirstShownAfterSignInShowsThePlayer()
	{
		using var play = new Play();
		GameObject panel = Any<SettingsPanelUI>("SettingsPanelUI").gameObject;
		panel.SetActive(false);
		play.SignIn();
		panel.SetActive(true);
		play.Tap("settingsButton");
		play.See("logoutButton/label: sign out");
		Assert.Contains("userName: Ann", play.Screen);
	}

	/// <summary>
	/// Scrolling three screen widths reaches the last tutorial page. After a restart the same match
	/// opens straight to its board, so the record that the tutorial was shown must outlive the
	/// scene.
	/// </summary>
	[Fact]
	public void TutorialCoversTheFirstMatchOnce()
	{
		using var play = new Play();
		play.StartedMatch(new Opponent(play.Friend));
		play.SignIn();
		play.TapRow();
		play.See("infoText: A game about your friends!");
		Assert.DoesNotContain("centerText: Bo", play.Screen);
		play.Scroll("tutorialOverlay/myScroller", 3 * Screen.width);
		play.See("guess your opponent’s secret friend");
		play.Tap("gotItButton");
		play.Until(() => SceneInput.Find("tutorialOverlay") == null, "the tutorial faded out");
		play.See("centerText: Bo");
		play.Start();
		play.SignIn();
		play.TapRow();
		play.Until(() => SceneInput.Find("Tile 0") != null, "the board laid out");
		Assert.Null(SceneInput.Find("tutorialOverlay"));
	}

	/// <summary>
	/// The Android line is an intent built from the server's share message and URL: the message is
	/// both the subject and the text, followed by the link. Other platforms only log that sharing
	/// is skipped.
	/// </summary>
	[Theory]
	[InlineData("Android", "Android intent: android.intent.action.SEND text/plain EXTRA_SUBJECT=Can you guess which friend I picked? Come and play! EXTRA_TEXT=Can you guess which friend I picked? Come and play!\\nhttp://www.gamesite.example")]
	[InlineData("LinuxPlayer", "[TopBarController] Platform not Android. Not performing share action.")]
	public void TopBarShowsTheOpponentSharesAndGoesBack(string platform, string shared)
	{
		using var printed = new Printed();
		using var play = new Play("UNITY_PLATFORM=" + platform);
		play.StartedMatch(new Opponent(play.Friend));
		play.SignIn();
		play.OpenMatch();
		play.See("topBar/centerText: Bo");
		play.Until(() => Picture("profilePic") != null, "the opponent's picture");
		play.Tap("shareButton");
		Assert.Contains(shared, printed.Text);
		play.Tap("backButton");
		play.See("[button] inviteButton");
		Assert.DoesNotContain("centerText: Bo", play.Screen);
	}

	/// <summary>
	/// With ADS_NO_FILL=1 every ad load fails here. Each ad must retry exactly three times before
	/// its failure event names its placement.
	/// </summary>
	[Fact]
	public void AdsWithoutFillRetryThreeTimesThenTrackTheFailure()
	{
		using var printed = new Printed();
		using var play = new Play("UNITY_PLATFORM=Android", "ADS_NO_FILL=1");
		var bo = new Opponent(play.Friend);
		long matchId = AskedOnPlayersTurn(play, bo);
		play.Until(() => printed.Text.Contains("interstitial_ad_failed"), "the interstitial given up");
		bo.Guess(matchId, 3);
		play.Until(() => printed.Text.Contains("banner_ad_failed"), "the results banner given up");
		// The question is tracked even though the ad shown after it never loads.
		Assert.Contains("[Analytics] Event: question_asked (question=Is it a girl?)", printed.Text);
		foreach (string ad in new[] { "Interstitial", "Banner" })
			Assert.Equal(3, printed.Text.Split('\n').Count(line => line.StartsWith("[FB" + ad + "Ad_RetryLoad" + ad + "] Retry Count = ")));
		Assert.Contains("interstitial_ad_failed (placement_id=" + GFConstants.AudienceNetworkAds.ingamequestion_interstitial_ad_placement_id + ")", printed.Text);
		Assert.Contains("banner_ad_failed (placement_id=" + GFConstants.AudienceNetworkAds.endofgame_banner_ad_placement_id + ")", printed.Text);
	}

	/// <summary>
	/// Clearing ADS_NO_FILL after the first retry lets that retry load. Setting it again before the
	/// guess makes the banner fail once as well. Neither ad may then be tracked as failed.
	/// </summary>
	[Fact]
	public void AdsLoadedOnARetryAreNotTrackedAsFailed()
	{
		using var printed = new Printed();
		using var play = new Play("UNITY_PLATFORM=Android", "ADS_NO_FILL=1");
		var bo = new Opponent(play.Friend);
		long matchId = AskedOnPlayersTurn(play, bo);
		play.Until(() => printed.Text.Contains("Retry Count = 1"), "the interstitial retried");
		Environment.SetEnvironmentVariable("ADS_NO_FILL", null);
		play.Until(() => printed.Text.Contains("Interstitial ad closed."), "the interstitial shown and closed");
		Environment.SetEnvironmentVariable("ADS_NO_FILL", "1");
		bo.Guess(matchId, 3);
		play.Until(() => printed.Text.Contains("[FBBannerAd_RetryLoadBanner] Retry Count = 1"), "the banner retried");
		Environment.SetEnvironmentVariable("ADS_NO_FILL", null);
		play.Until(() => printed.Text.Contains("Banner ad view loaded."), "the banner loaded");
		play.See("[button] finishButton");
		play.Tap("finishButton");
		play.Tap("backButton");
		play.See("[button] inviteButton");
		// The short wait gives any late failure event time to be written before the check.
		play.Wait(0.1f);
		Assert.DoesNotContain("_ad_failed", printed.Text);
	}

	/// <summary>
	/// The server answers every picture with a 1-pixel-wide PNG, so the first width is 1. After the
	/// kept file is replaced and the app restarts, a width of 3 shows the row read the copy on disk
	/// instead of downloading again.
	/// </summary>
	[Fact]
	public void PicturesAreDownloadedKeptOnDiskAndReadFromThereNextTime()
	{
		using var play = new Play();
		play.StartedMatch(new Opponent(play.Friend));
		play.SignIn();
		string kept = Path.Combine(Application.persistentDataPath, "graph.facebook.com_" + play.Friend + "_picture_type=large");
		play.Until(() => Picture("[Match Cell] Bo/profilePic") != null && File.Exists(kept) && new FileInfo(kept).Length > 0, "the row picture kept on disk");
		Assert.Equal(1, Picture("[Match Cell] Bo/profilePic").texture.width);
		// A 3-pixel-wide picture in its place, as far as the engine reads a PNG (the server's are 1 wide).
		File.WriteAllBytes(kept, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 3, 0, 0, 0, 3 });
		play.Start();
		play.SignIn();
		play.Until(() => Picture("[Match Cell] Bo/profilePic") != null, "the row picture");
		Assert.Equal(3, Picture("[Match Cell] Bo/profilePic").texture.width);
	}

	[Fact]
	public void HowToPlayOpensTheConfiguredPage()
	{
		using var printed = new Printed();
		using var play = new Play();
		play.SignIn();
		play.Tap("howToPlayButton");
		// The URL is the howToURL that the server's config sends.
		Assert.Contains("OpenURL: http://www.gamesite.example/how-to-play.html", printed.Text);
	}

	[Fact]
	public void AnExpiredSessionPromptsAndSignsOut()
	{
		// StatusServer is made with status 401 before the app starts. The app must show its 401
		// message and, once that is answered, leave Facebook signed out.
		using var server = new StatusServer(401);
		using var play = new Play();
		play.See("messageText: " + GFConstants.GFAPIErrorMessages.error401);
		play.Answer("Ok");
		Assert.False(Facebook.Unity.FB.IsLoggedIn);
	}

	#region Helpers

	/// <summary>
	/// A started match where Bo asked and the player answered: the player may ask or guess.
	/// </summary>
	static long MatchOnPlayersTurn(Play play, Opponent bo)
	{
		long matchId = play.StartedMatch(bo);
		// The reply comes from the player's own account, which leaves Bo as the sender of the
		// latest question. The server's turn rule then gives the player yourTurn, the state that
		// asking needs.
		new Opponent(play.Me).Reply(matchId, (long)bo.Ask(matchId, "Is it a boy?")["id"], "no");
		return matchId;
	}

	/// <summary>
	/// The player opens the match of MatchOnPlayersTurn and asks "Is it a girl?" on the touch keyboard.
	/// </summary>
	static long AskedOnPlayersTurn(Play play, Opponent bo)
	{
		long matchId = MatchOnPlayersTurn(play, bo);
		play.SignIn();
		play.OpenMatch();
		play.Tap("askQuestionTabButton");
		play.Type("keyboard", "Is it a girl?");
		play.Answer("Ask This Question!");
		return matchId;
	}

	/// <summary>
	/// The name at that index of the match's candidate list as the server deals it. The tests take
	/// this order to be the order of the board's tiles.
	/// </summary>
	static string Candidate(Opponent bo, long matchId, int index) => (string)bo.Candidates(matchId)[index]["name"];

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
	/// Runs the given action on Dispose, so a using declaration undoes a change at the end of the
	/// test, whether it passes or throws.
	/// </summary>
	sealed class Undo : IDisposable
	{
		readonly Action action;
		public Undo(Action action) => this.action = action;
		public void Dispose() => action();
	}

	#endregion
}
