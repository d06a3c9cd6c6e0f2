// The rules, branches and error paths the jobs rest on, run through the game's own code.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using EnhancedUI.EnhancedScroller;
using Facebook.Unity;
using Firebase.Messaging;
using GFNode;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the rules behind the match states, version checks, error prompts, pushes, board masks,
/// lists, image cache and prompts, mostly by calling the game's classes directly on a fresh scene.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// The two player ids that the Match and ListedMatch helpers put into matches; the session
	/// holds MyId as the player's own id.
	/// </summary>
	const long MyId = 11, OpponentId = 22;

	#region Match state tables and helpers

	/// <summary>
	/// Candidate ids are 0 when not chosen, and a sender of "" means that question slot is empty,
	/// as the Match helper builds them.
	/// </summary>
	[Theory]
	[InlineData(true, false, false, "", "", "", "", "NoCandidatesChosen")]
	[InlineData(false, true, false, "", "", "", "", "OnlyUserCandidateChosen")]
	[InlineData(true, false, true, "", "", "", "", "OnlyEnemyCandidateChosen")]
	[InlineData(true, true, true, "", "", "", "", "MatchStarted")]
	[InlineData(true, true, true, "opponent", "", "", "", "FirstQuestionPending")]
	[InlineData(true, true, true, "opponent", "", "me", "yes", "QuestionPending")]
	[InlineData(false, true, true, "opponent", "No", "", "", "WaitingOnUser")]
	[InlineData(true, true, true, "me", "", "", "", "WaitingForOpponent")]
	[InlineData(true, true, true, "me", "YES", "opponent", "no", "AnswerPending")]
	[InlineData(false, true, true, "me", "", "opponent", "yes", "WaitingForOpponent")]
	[InlineData(true, true, true, "", "", "me", "yes", "GameInit")]
	public void MatchFlagsPickTheStateOfAMatchInPlay(bool userIsCreator, bool userChose, bool opponentChose,
		string latestSender, string latestAnswer, string earlierSender, string earlierAnswer, string state)
	{
		// The session id must be set so the state machine can tell the player's side from the
		// opponent's.
		using var play = SignedInSession();
		MatchNode match = Match(userIsCreator, userChose, opponentChose, latestSender, latestAnswer, earlierSender, earlierAnswer);
		// The state is compared by class name, so each row names the state class expected for that
		// mix of choices, senders and answers.
		Assert.Equal(state, MatchStateMachine.Instance.NotEndedMatchInitialState(match).GetType().Name);
	}

	/// <summary>
	/// Both "resigned" and "abandoned" lead to the Resigned state.
	/// </summary>
	[Theory]
	[InlineData("ended", "Ended")]
	[InlineData("resigned", "Resigned")]
	[InlineData("rejected", "Rejected")]
	[InlineData("abandoned", "Resigned")]
	public void EndStatePicksTheStateOfAnEndedMatch(string endState, string state)
	{
		using var play = SignedInSession();
		MatchNode match = Match(true, true, true);
		match.endState = endState;
		// Each of these end states counts as over, so the ended-match table applies.
		Assert.True(MatchStateMachine.IsMatchOver(match));
		Assert.Equal(state, MatchStateMachine.Instance.EndedMatchInitialState(match).GetType().Name);
	}

	[Fact]
	public void AnswerSenderIsThePlayerWhoDidNotAsk()
	{
		using var play = SignedInSession();
		Assert.True(MatchStateMachine.IsUserMatchCreator(Match(true, true, true)));
		Assert.False(MatchStateMachine.IsUserMatchCreator(Match(false, true, true)));
		// The player asked the latest question and the opponent the earlier one, each with an
		// answer.
		MatchNode bothAnswered = Match(false, true, true, "me", "Yes", "opponent", "no");
		// With both questions answered, both lookups give the opponent's id.
		Assert.Equal(OpponentId, MatchStateMachine.Get1stQAnswerSenderId(bothAnswered));
		Assert.Equal(OpponentId, MatchStateMachine.GetLatestAnswerSenderID(bothAnswered));
		// "maybe" is not a yes or no, so the latest question counts as unanswered while the
		// earlier "NO" counts.
		MatchNode latestUnanswered = Match(true, true, true, "me", "maybe", "opponent", "NO");
		Assert.Equal(0, MatchStateMachine.Get1stQAnswerSenderId(latestUnanswered));
		// The latest lookup falls back to the earlier question, answered by the player, while the
		// first-question lookup gives 0.
		Assert.Equal(MyId, MatchStateMachine.GetLatestAnswerSenderID(latestUnanswered));
		// In a match where the opponent has no candidate yet, the result is 0 even though the
		// latest question reads yes.
		Assert.Equal(0, MatchStateMachine.GetLatestAnswerSenderID(Match(true, true, false, "me", "yes")));
		// The yes-or-no check ignores case and rejects the empty string.
		Assert.True(MatchStateMachine.IsAnswerYesOrNo("nO"));
		Assert.False(MatchStateMachine.IsAnswerYesOrNo(""));
	}

	[Theory]
	[InlineData("me", MyId, true)]
	[InlineData("me", OpponentId, false)]
	[InlineData("opponent", MyId, false)]
	[InlineData("opponent", OpponentId, true)]
	public void FinalGuessIsJudgedByTheGuesserAndTheWinner(string guesser, long winner, bool correct)
	{
		// The guess names candidate 5, so the image lookup must return picture 5 out of candidates
		// 4, 5 and 6.
		using var play = SignedInSession();
		MatchNode match = Match(false, true, true, guesser);
		match.mostRecentQuestion.type = GFConstants.eventTypeGuess;
		match.mostRecentQuestion.guess = 5;
		match.winner = winner;
		var candidates = new[] { 4, 5, 6 }.Select(id => new CandidateNode { id = id, imageURL = "picture " + id }).ToList();
		Assert.Equal(winner == MyId, MatchStateMachine.DidUserWin(match));
		// The guess is correct exactly when the guesser and the winner are the same player.
		Assert.Equal(correct, MatchStateMachine.WasFinalGuessCorrect(match));
		Assert.Equal("picture 5", MatchStateMachine.GetFinalGuessCandidateImageUrl(match, candidates));
		// With no candidate list the image URL is an empty string, not null.
		Assert.Equal("", MatchStateMachine.GetFinalGuessCandidateImageUrl(match, null));
	}

	#endregion

	/// <summary>
	/// With versions 1.1.0 and 1.2.0, an app below the first gets failure, one from the first up to
	/// below the second gets upgrade, and one at the second gets success.
	/// </summary>
	[Theory]
	[InlineData("1.0.9", "failure")]
	[InlineData("1.1.0", "upgrade")]
	[InlineData("1.2.0", "success")]
	public void VersionCheckGivesExactlyOneOutcome(string appVersion, string outcome)
	{
		using var play = new Play("APP_VERSION=" + appVersion);
		var outcomes = new List<string>();
		VersionChecker.GuessFriendsVersionCheck(new Version(1, 1, 0), new Version(1, 2, 0),
			() => outcomes.Add("success"), () => outcomes.Add("upgrade"), () => outcomes.Add("failure"));
		// Comparing to a one-item array shows that exactly one callback ran.
		Assert.Equal(new[] { outcome }, outcomes);
	}

	[Fact]
	public void BelowTheMinimumVersionTheTopBarOffersNoWayIn()
	{
		// A minimum of 2.0.0 is above the app's version, so the game prompts for an update at
		// start.
		using var play = new Play("MIN_VERSION=2.0.0");
		play.See("You must get the latest");
		play.Answer("Ok");
		play.Tap("settingsButton");
		// After the update prompt, the top bar opened from settings offers no back or chat button.
		Assert.DoesNotContain("[button] backButton", play.Screen);
		Assert.DoesNotContain("[button] chatButton", play.Screen);
	}

	[Fact]
	public void ServerErrorStatusesPromptTheirMessages()
	{
		using var play = new Play();
		// The StatusServer replaces the game server's URL, and the first wait makes sure the game
		// is already asking it for its config.
		using var server = new StatusServer();
		play.Until(() => server.Requests.Any(r => r.Contains("config.json")), "the config asked for");
		var messages = new Dictionary<int, string>
		{
			[400] = GFConstants.GFAPIErrorMessages.error400, [403] = GFConstants.GFAPIErrorMessages.error403,
			[404] = GFConstants.GFAPIErrorMessages.error404, [500] = GFConstants.GFAPIErrorMessages.error500,
			[503] = GFConstants.GFAPIErrorMessages.error503, [418] = GFConstants.GFAPIErrorMessages.errorUnknown,
		};
		bool answered = false;
		// Each status goes in as the number of the match to fetch, so it ends the request path and
		// the StatusServer replies with it; 418 has no own message and shows the unknown-error
		// one.
		foreach (var (status, message) in messages)
		{
			GuessFriendsAPI.Instance.FetchAMatchAPICall(status, _ => answered = true);
			play.See(message);
			play.Answer("Ok");
			// An error prompt must not sign the player out.
			Assert.True(FB.IsLoggedIn);
		}
		// The success callback never runs for an error status.
		Assert.False(answered);
	}

	[Fact]
	public void PushMessagesAreParsedAndDispatchedByType()
	{
		using var play = new Play();
		using var printed = new Printed();
		var heard = new List<string>();
		FirebaseNotificationHandler.OpponentSentInvite += (id, text) => heard.Add("invite " + id + " " + text);
		FirebaseNotificationHandler.OpponentChoseCandidate += (id, text) => heard.Add("chose " + id);
		FirebaseNotificationHandler.OpponentSentQuestion += (id, text) => heard.Add("question " + id);
		FirebaseNotificationHandler.OpponentSentChat += (id, text) => heard.Add("chat " + id);
		FirebaseNotificationHandler.OpponentGuessed += (id, text) => heard.Add("guess " + id);
		FirebaseNotificationHandler.OpponentResigned += (id, text) => heard.Add("resign " + id);
		FirebaseUnity firebase = FirebaseUnity.Instance;
		// Keys are matched without regard to case, as "MATCH", "Type" and "Alert" still dispatch
		// the invite with its text.
		firebase.OnMessageReceived(null, Push("MATCH", "5", "Type", "invite", "Alert", "Join me"));
		foreach (string type in new[] { "silent", "question", " chat ", "guess", "resign", "dance" })
			firebase.OnMessageReceived(null, Push("match", "6", "type", type));
		// A push without a match id, and one whose id is not a number, reach no handler.
		firebase.OnMessageReceived(null, Push("type", "question"));
		firebase.OnMessageReceived(null, Push("match", "seven", "type", "question"));
		Assert.Equal(new[] { "invite 5 Join me", "chose 6", "question 6", "chat 6", "guess 6", "resign 6" }, heard);
		Assert.Contains("unknown notification type= dance", printed.Text);
	}

	[Fact]
	public void AChatPushWithoutQuotedTextStillPromptsAReply()
	{
		using var play = new Play();
		play.SignIn();
		// The alert has no quoted text, yet its whole text shows in the prompt with a Reply!
		// button.
		FirebaseUnity.Instance.OnMessageReceived(null, Push("match", "6", "type", "chat", "alert", "Bo sent you a message"));
		play.See("messageText: Bo sent you a message");
		play.See("label: Reply!");
	}

	[Fact]
	public void BoardMaskTurnsDownItsTilesAndIsSentBackFromThem()
	{
		using var play = SignedInSession();
		using var server = new StatusServer();
		play.Wait(0.1f);
		MatchStateMachine machine = MatchStateMachine.Instance;
		// Of six tiles, tile 0 takes the highest bit, so mask 100101 turns down tiles 0, 3 and 5.
		machine.Match = new MatchNode { id = 77, creator = new PlayerNode { id = MyId }, creatorBoardMask = 0b100101, userState = "yourTurn" };
		machine.CandidatesList = Enumerable.Range(1, 6).Select(id => new CandidateNode { id = id, name = "Friend " + id, imageURL = "http://pictures.example/img/" + id }).ToList();
		TilesViewController.Instance.StartSetupBoardTiles(machine.CandidatesList, false);
		// Three and a half seconds of game time let the tiles finish setting up before their faces
		// are read.
		play.Wait(3.5f);
		ToggleTile[] tiles = Play.Find<Transform>("tilesParent").GetComponentsInChildren<ToggleTile>();
		Assert.Equal(new[] { false, true, true, false, true, false }, tiles.Select(tile => tile.IsFaceUp));
		// Tapping tile 1 turns it down too, so the mask becomes 110101, which is 53.
		play.Call("Tile 1", "OnTileTapped");
		play.Wait(1f);
		// This call sends the mask, so the test waits for the PATCH to /match/77 carrying
		// creatorBoardMask 53.
		TilePositionState.Instance.UpdateMaskVal(false);
		play.Until(() => server.Requests.Any(r => r.StartsWith("/match/77 ") && r.Contains("\"creatorBoardMask\":53")), "the mask 110101 sent");
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void MatchListIsBucketedUnderHeadersInOrder(bool everyBucketFilled)
	{
		using var play = SignedInSession();
		play.Wait(0.05f);
		// Buckets come out as invited, your turn, their turn and ended; the "lost" match Wes is
		// not listed.
		var matches = new JArray(ListedMatch(2, "yourTurn", "Yul"), ListedMatch(3, "ended", "Eve"), ListedMatch(4, "lost", "Wes"), ListedMatch(5, "yourTurn", "Yan"));
		if (everyBucketFilled) { matches.Add(ListedMatch(6, "invited", "Bo", play.Friend)); matches.Add(ListedMatch(7, "theirTurn", "Tia")); }
		MatchViewerUI.Instance.PopulateMatches(new JObject { ["data"] = matches }.ToString());
		// Headers are 68.5 tall and match cells 120; the invited header only shows with an invited
		// match, while the their-turn header shows even when empty.
		string invited = everyBucketFilled ? "[Header] invited 68.5,[Match Cell] Bo 120," : "";
		string theirTurn = everyBucketFilled ? ",[Match Cell] Tia 120" : "";
		Assert.Equal(invited + "[Header] yourTurn 68.5,[Match Cell] Yul 120,[Match Cell] Yan 120,[Header] theirTurn 68.5" + theirTurn + ",[Header] ended 68.5,[Match Cell] Eve 120",
			string.Join(",", Rows(MatchViewController.Instance.myScroller).Select(row => row.name + " " + ((RectTransform)row.transform).sizeDelta.y)));
	}

	[Fact]
	public void ARowReusedBeforeItsFriendNameArrivesKeepsItsOwnName()
	{
		using var play = SignedInSession();
		play.Wait(0.05f);
		// The invited row gets no name and takes its friend name from the recipient id later.
		MatchViewerUI.Instance.PopulateMatches(new JObject { ["data"] = new JArray(ListedMatch(6, "invited", "", play.Friend)) }.ToString());
		// The second list reuses that row for Yul before the friend name for the first list
		// arrives.
		MatchViewerUI.Instance.PopulateMatches(new JObject { ["data"] = new JArray(ListedMatch(7, "yourTurn", "Yul")) }.ToString());
		UnityEngine.UI.Text name = Play.Find<UnityEngine.UI.Text>("[Match Cell] Yul/friendName");
		play.Wait(0.1f);
		// After a tenth of a second, the late friend name must not overwrite Yul on the reused
		// row.
		Assert.Equal("Yul", name.text);
	}

	[Fact]
	public void EventLogPicksTheCellForEachKindOfEvent()
	{
		using var play = SignedInSession();
		play.Wait(0.05f);
		EventNode Event(string type, long sender) => new EventNode { type = type, sender = sender, chat = "hi", question = "Tall?", answer = "yes" };
		EventViewController.Instance.LoadData(new List<EventData>
		{
			new EventData.OppQuestionCellData { @event = Event("question", OpponentId) },
			new EventData.UserEventCellData { @event = Event("chat", MyId), imageUrl = "http://pictures.example/img/1" },
			new EventData.UserQuestionCellData { @event = Event("question", MyId) },
			new EventData.OppEventCellData { @event = Event("chat", OpponentId), _imageUrl = "http://pictures.example/img/2" },
		});
		// Each kind of event data picks its own cell view class, in the order given.
		Assert.Equal(new[] { typeof(OppQuestionCellView), typeof(UserChatCellView), typeof(UserQuestionCellView), typeof(OppChatCellView) },
			Rows(EventViewController.Instance.myScroller).Select(row => row.GetType()));
		// Every event row takes the minimum cell height from the constants.
		Assert.All(Rows(EventViewController.Instance.myScroller), row => Assert.Equal(GFConstants.min_cell_size, ((RectTransform)row.transform).sizeDelta.y));
	}

	[Theory]
	[InlineData(10001, true)]
	[InlineData(1, false)]
	public void AStaleCachedPictureIsFetchedAgain(int ageInHours, bool fetched)
	{
		using var play = new Play();
		string url = "https://graph.facebook.com/" + play.Friend + "/picture?type=large";
		// The cache file name is the URL without its scheme, passed through the same character
		// filter the cache uses.
		string file = Path.Combine(Application.persistentDataPath, PathFormatter.RemoveIllegalCharsFromUriPath("graph.facebook.com/" + play.Friend + "/picture?type=large"));
		File.WriteAllText(file, "kept");
		// The file's write time is set back by the given hours, and the cache treats 10001 hours
		// as stale and 1 hour as fresh.
		File.SetLastWriteTimeUtc(file, DateTime.UtcNow.AddHours(-ageInHours));
		bool loaded = false;
		WWWImageCache.Instance.AttemptImageLoadFromCache(url, texture => loaded = true);
		play.Until(() => loaded, "the picture loaded");
		// A fetched picture replaces "kept"; its second byte 'P' matches the PNG signature, which
		// "kept" does not have.
		if (fetched) play.Until(() => File.ReadAllBytes(file).Length > 8 && File.ReadAllBytes(file)[1] == 'P', "the fetched picture stored");
		else Assert.Equal("kept", File.ReadAllText(file));
	}

	[Theory]
	[InlineData(50_000_001, 3)]
	[InlineData(49_000_000, 53)]
	public void CacheSweepDeletesTheOldestFilesPastFiftyMegabytes(long oldestFileSize, int filesLeft)
	{
		// The engine is reset by hand because this test builds no scene and starts the image cache
		// on its own data folder.
		EngineLoop.Reset();
		string folder = Path.Combine(Path.GetTempPath(), "game-rule-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		for (int i = 0; i < 53; i++)
		{
			string file = Path.Combine(Application.persistentDataPath, "picture" + i + ".png");
			// File 0 is the oldest and takes the given size, and the others are 10 bytes, so the
			// total is 50,000,521 or 49,000,520 bytes.
			using (FileStream stream = File.Create(file)) stream.SetLength(i == 0 ? oldestFileSize : 10);
			// File i is written i - 100 minutes ago, so picture0 is oldest and picture52 newest.
			File.SetLastWriteTimeUtc(file, DateTime.UtcNow.AddMinutes(i - 100));
		}
		using var printed = new Printed();
		// Touching the instance starts the cache, whose sweep prints a line once it has deleted
		// files.
		_ = WWWImageCache.Instance;
		for (var clock = Stopwatch.StartNew(); !printed.Text.Contains("Cached Files Deleted=") && clock.Elapsed.TotalSeconds < 15;)
			EngineLoop.Tick(1f / 30f);
		string[] left = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name).ToArray();
		// Over 50,000,000 bytes the sweep leaves three files, and below it all 53 stay; the newest
		// file is kept in both cases.
		Assert.Equal(filesLeft, left.Length);
		Assert.Contains("picture52.png", left);
		Directory.Delete(folder, true);
		EngineLoop.Reset();
	}

	[Fact]
	public void PromptButtonsFollowTheirLabelsAndCloseBeforeTheirAction()
	{
		using var play = new Play();
		play.Wait(0.05f);
		PromptPanelManager prompt = PromptPanelManager.Instance;
		var pressed = new List<string>();
		// An empty label hides that button, so only "Go!" and "Later" show.
		prompt.BuildPromptModal("Pick one", new[] { "Go!", "", "Later" }, () => pressed.Add("go"), () => pressed.Add("no"));
		Assert.Contains("label: Later", play.Screen);
		Assert.DoesNotContain("secondButton", play.Screen);
		play.Answer("Go!");
		// With null labels the prompt offers Ok, and Cancel shows only when a cancel action is
		// given.
		prompt.BuildPromptModal("Sure?", null, () => prompt.BuildPromptModal("Next one", null, null), null);
		Assert.DoesNotContain("label: Cancel", play.Screen);
		play.Answer("Ok");
		// Ok's action opens a new prompt that stays on screen, so the first prompt closes before
		// the action runs.
		play.See("Next one");
		prompt.BuildPromptModal("Really?", null, null, () => pressed.Add("no"));
		play.Answer("Cancel");
		// Cancel closes the prompt and runs the cancel action, which adds the second "no".
		Assert.DoesNotContain("Really?", play.Screen);
		Assert.Equal(new[] { "go", "no" }, pressed);
	}

	#region Helpers

	/// <summary>
	/// A fresh game whose session holds the player's game id, before any frame runs.
	/// </summary>
	static Play SignedInSession()
	{
		var play = new Play();
		// The id is stored before any frame runs, so the game reads it as the signed-in player's
		// id.
		PlayerPrefs.SetString(GFConstants.Session.gf_id_key, MyId.ToString());
		return play;
	}

	/// <summary>
	/// A match between the player and the opponent; senders are "me", "opponent" or "" (none).
	/// </summary>
	static MatchNode Match(bool userIsCreator, bool userChose, bool opponentChose,
		string latestSender = "", string latestAnswer = "", string earlierSender = "", string earlierAnswer = "")
	{
		// Any sender other than "me" or "opponent" gives 0, which stands for no sender.
		long Id(string who) => who == "me" ? MyId : who == "opponent" ? OpponentId : 0;
		// The player's candidate id is 1 and the opponent's 2 when chosen, and 0 otherwise, placed
		// on the creator or challenger side as the player's role decides.
		long mine = userChose ? 1 : 0, theirs = opponentChose ? 2 : 0;
		return new MatchNode
		{
			endState = GFConstants.notEndedVal,
			creator = new PlayerNode { id = userIsCreator ? MyId : OpponentId },
			challenger = new PlayerNode { id = userIsCreator ? OpponentId : MyId },
			creatorCandidate = new CandidateNode { id = userIsCreator ? mine : theirs },
			challengerCandidate = new CandidateNode { id = userIsCreator ? theirs : mine },
			mostRecentQuestion = new RecentQuestionNode { type = "question", sender = Id(latestSender), answer = latestAnswer },
			secondMostRecentQuestion = new RecentQuestionNode { type = "question", sender = Id(earlierSender), answer = earlierAnswer },
		};
	}

	/// <summary>
	/// The player is always the creator here, and the opponent's name comes from the challenger; an
	/// empty name with a recipient id leaves the name to be fetched from that friend.
	/// </summary>
	static JObject ListedMatch(long id, string userState, string opponentName, string recipient = "") => new JObject
	{
		["id"] = id, ["userState"] = userState, ["endState"] = "notEnded", ["fbRecipientID"] = recipient,
		["creator"] = new JObject { ["id"] = MyId, ["name"] = "Ann" },
		["challenger"] = new JObject { ["id"] = OpponentId, ["name"] = opponentName },
	};

	/// <summary>
	/// The scroller's shown cells in data order.
	/// </summary>
	static IEnumerable<EnhancedScrollerCellView> Rows(EnhancedScroller scroller) =>
		scroller.ScrollRect.content.GetComponentsInChildren<EnhancedScrollerCellView>()
			.Where(cell => cell.gameObject.activeSelf).OrderBy(cell => cell.dataIndex);

	/// <summary>
	/// A push as the messaging service hands it over, from key/value pairs.
	/// </summary>
	static MessageReceivedEventArgs Push(params string[] pairs)
	{
		var data = new Dictionary<string, string>();
		// Arguments are read as key, value pairs, and a repeated key keeps its last value.
		for (int i = 0; i < pairs.Length; i += 2) data[pairs[i]] = pairs[i + 1];
		const BindingFlags inside = BindingFlags.NonPublic | BindingFlags.Instance;
		// FirebaseMessage and the event arguments are built through their non-public constructors,
		// with the dictionary as the message data.
		object message = Activator.CreateInstance(typeof(FirebaseMessage), inside, null, new object[] { data }, null);
		return (MessageReceivedEventArgs)Activator.CreateInstance(typeof(MessageReceivedEventArgs), inside, null, new[] { message }, null);
	}

	#endregion
}
