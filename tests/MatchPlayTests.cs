// Playing a match through the host's scene, the opponent acting through the server.
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test signs in as a fresh player and drives the game's scene frame by frame, while an
/// Opponent sets up or answers the match through the server's HTTP routes.
/// </summary>
public class MatchPlayTests
{
	[Fact]
	public void OpeningAnInvitedMatchShowsTheBoardWaitingForTheOpponent()
	{
		using var play = new Play();
		var me = new Opponent(play.Me);
		// An Opponent built on the player's own id acts for the player over HTTP before the game
		// starts, so the invite is already on the server when the match list first loads.
		long matchId = (long)me.Invite(play.Friend)["id"];
		play.SignIn();
		play.See("Friend Invited!");
		// The row is found by the cell prefix with nothing after it, the name under which this
		// invited row is looked up here; OnClick is called directly instead of tapping.
		play.Call("[Match Cell] ", "OnClick");
		play.See("your opponent must select their player before you can ask a question");
		Assert.Contains("waitingMessage: Waiting on opponent...", play.Screen);
		Assert.DoesNotContain("[button] askQuestionTabButton", play.Screen);
		// The state machine holds the opened match, and its state shows that the opponent has not
		// yet chosen a candidate.
		Assert.Equal(GameStates.InvitePending, MatchStateMachine.Instance.State);
		Assert.Equal(matchId, MatchStateMachine.Instance.Match.id);
		// The server still reports this side of the match as invited.
		Assert.Equal("invited", (string)me.Match(matchId)["userState"]);
	}

	[Fact]
	public void ChoosingASecretFriendSavesItAndStartsTheMatch()
	{
		using var play = new Play();
		// Bo creates the match and picks a candidate first, so the player only has to pick one to
		// start the match.
		var bo = new Opponent(play.Friend);
		long matchId = (long)bo.Invite(play.Me)["id"];
		bo.Choose(matchId, 0);
		play.SignIn();
		play.See("Now it's your turn!");
		play.Call("[Match Cell] Bo", "OnClick");
		Text centred = Play.Find<Text>("CharSelectUI/friendName");
		// The carousel fills its centred name only after the candidates arrive, so the test waits
		// for it before reading it.
		play.Until(() => centred.text.Length > 0, "the centred candidate's name");
		string first = centred.text;
		play.Scroll("CandidateSelectViewController/myScroller", -500);
		Transform firstTile = SceneInput.Find("[Match Cell] " + (string)bo.Candidates(matchId)[0]["name"]).transform;
		// After the scroll back, the first candidate's tile should sit near the centre and be
		// scaled close to full size.
		Assert.True(firstTile.localScale.x > 0.9f, "the first tile, near the centre, scaled " + firstTile.localScale.x);
		// A long scroll forward must bring a different candidate to the centre, so the later check
		// compares against the first name.
		play.Scroll("CandidateSelectViewController/myScroller", 2000);
		play.Until(() => centred.text != first, "another candidate's name");
		string chosen = centred.text;
		play.Tap("selectButton");
		play.See("Want to choose " + chosen + " as your character?");
		play.Answer("Yes");
		play.See("[button] gotItButton");
		Assert.Equal(GameStates.MatchStarted, MatchStateMachine.Instance.State);
		// The player is the invited side, so the choice is stored as the challenger's candidate.
		Assert.Equal(chosen, (string)bo.Match(matchId)["challengerCandidate"]["name"]);
	}

	[Fact]
	public void ASecondCarouselInOneSessionShowsItsCandidates()
	{
		// Two incoming invites give two carousels to open, one after the other, in the same
		// session.
		using var play = new Play();
		new Opponent(play.Friend).Invite(play.Me);
		new Opponent(play.OtherFriend).Invite(play.Me);
		play.SignIn();
		play.TapRow();
		Text centred = Play.Find<Text>("CharSelectUI/friendName");
		play.Until(() => centred.text.Length > 0, "the first carousel");
		play.Scroll("CandidateSelectViewController/myScroller", 2000);
		// One second of game time lets the scroll of the first carousel run on before leaving it.
		play.Wait(1);
		play.Tap("backButton");
		play.TapRow("Cy");
		// The second carousel counts as shown only when a centred name and the select button are
		// both on screen.
		play.Until(() => centred.text.Length > 0 && play.Screen.Contains("[button] selectButton"), "the second carousel");
	}

	[Fact]
	public void AMatchWithNoCandidatesOpensAnEmptyCarousel()
	{
		using var play = new Play();
		play.SignIn();
		// An empty data array still builds the carousel and its select button.
		CharSelectUI.Instance.PopulateList("{\"data\":[]}");
		play.Wait(0.1f);
		Assert.Contains("[button] selectButton", play.Screen);
	}

	[Fact]
	public void TilesTurnedDownAreSentAndTurnedDownAgainOnReentry()
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		// StartedMatch leaves Bo with candidate 0 and the player with candidate 1, so the board
		// can be opened straight away.
		long matchId = play.StartedMatch(bo);
		// The player's side answers Bo's question before sign-in, so the match opens at the board.
		new Opponent(play.Me).Reply(matchId, (long)bo.Ask(matchId, "Is yours tall?")["id"], "no");
		play.SignIn();
		play.OpenMatch();
		play.Until(() => Tile(19) != null, "twenty tiles");
		Assert.Equal(20, Tile(0).transform.parent.childCount);
		// The twenty tiles share four distinct x positions, which gives a grid of four columns.
		Assert.Equal(4, Enumerable.Range(0, 20).Select(i => ((RectTransform)Tile(i).transform).anchoredPosition.x).Distinct().Count());
		// Five seconds of game time let the board settle before a tile is tapped.
		play.Wait(5);
		ToggleTile turned = Tile(3);
		play.Call("Tile 3", "OnTileTapped");
		// In a board of 20 tiles, tile 0 takes bit 19 of the mask, so tile 3 takes bit 20 - 1 - 3
		// = 16.
		play.Until(() => (long)bo.Match(matchId)["challengerBoardMask"] == 1 << 16, "the board mask on the server");
		play.Tap("backButton");
		play.See("[button] inviteButton");
		play.Call("[Match Cell] Bo", "OnClick");
		// On re-entry the tiles are new objects, so the reference check shows the board was
		// rebuilt from the server's mask and not kept.
		play.Until(() => Tile(3) != turned && Tile(3)?.IsFaceUp == false && Tile(2).IsFaceUp, "only tile 3 turned down again");
		// Turning down every tile except 3 (already down) and 19 leaves one candidate, which
		// triggers the final-guess prompt.
		foreach (int i in Enumerable.Range(0, 19).Where(i => i != 3)) play.Call("Tile " + i, "OnTileTapped");
		play.See("Make " + Play.Find<TileCellView>("Tile 19").GetData()._friendName + " Your Final Guess?");
	}

	[Fact]
	public void TilesAreStillSentInAMatchOpenedFromAnotherBoard()
	{
		using var play = new Play();
		// A started match with Bo is opened first, so Cy's match is reached from another board.
		play.StartedMatch(new Opponent(play.Friend));
		var cy = new Opponent(play.OtherFriend);
		long matchId = (long)cy.Invite(play.Me)["id"];
		cy.Choose(matchId, 0);
		play.SignIn();
		play.OpenMatch();
		play.See("centerText: Bo");
		// The push token must reach the server before Cy's chat, or the push that offers Reply!
		// never arrives.
		play.PushTokenSent();
		cy.Chat(matchId, "Join me");
		play.Answer("Reply!");
		play.See("[button] selectButton");
		play.Wait(4);
		play.Tap("selectButton");
		play.Answer("Yes");
		play.See("centerText: Cy");
		play.Wait(2);
		play.Call("Tile 3", "OnTileTapped");
		// The tile tap must reach Cy's match on the server, not Bo's match whose board was open
		// before.
		play.Until(() => (long)cy.Match(matchId)["challengerBoardMask"] == 1 << 16, "the board mask on the server");
	}

	[Fact]
	public void AskingAQuestionSendsItAndWaitsForTheOpponent()
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		long matchId = play.StartedMatch(bo);
		play.SignIn();
		play.OpenMatch();
		play.See("[button] askQuestionTabButton");
		play.Tap("askQuestionTabButton");
		play.Type("inputField", "Does she wear glasses?");
		play.Tap("sendButton");
		play.Answer("Ask This Question!");
		play.See("waitingMessage: Waiting on opponent...");
		Assert.Contains("userLastQuestionText: Does she wear glasses?", play.Screen);
		play.Tap("chatButton");
		play.See("[User Question Event Cell] /questionText: Does she wear glasses?");
		JObject match = bo.Match(matchId);
		Assert.Equal("Does she wear glasses?", (string)match["mostRecentQuestion"]["question"]);
		// The question's sender must be the challenger, the side the player holds in a match Bo
		// created.
		Assert.Equal((long)match["challenger"]["id"], (long)match["mostRecentQuestion"]["sender"]);
		// Seen from Bo's side, the match is Bo's turn once the question is waiting.
		Assert.Equal("yourTurn", (string)match["userState"]);
	}

	[Fact]
	public void AnsweringTheOpponentSavesTheAnswerAndOpensTheTabs()
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		long matchId = play.StartedMatch(bo);
		play.SignIn();
		play.OpenMatch();
		bo.Ask(matchId, "Is yours tall?");
		play.See("AnswerThemModalManager/modal/dialogText: Is yours tall?");
		Assert.Contains("candidateText: " + (string)bo.Match(matchId)["challengerCandidate"]["name"], play.Screen);
		play.Tap("yesButton");
		play.See("[button] guessTabButton");
		Assert.Contains("[button] askQuestionTabButton", play.Screen);
		Assert.DoesNotContain("AnswerThemModalManager/modal", play.Screen);
		// The answer is sent in the background, so the test polls the server instead of asserting
		// once.
		play.Until(() => (string)bo.Match(matchId)["mostRecentQuestion"]["answer"] == "yes", "the answer on the server");
		play.Tap("chatButton");
		play.Type("chatInput", "Hi Bo");
		play.Tap("chatSendButton");
		play.See("[User Event Cell] /eventText: Hi Bo");
		play.Wait(1);
		// One more second of frames must not remove the sent chat from the log when the log
		// refreshes.
		Assert.Contains("[User Event Cell] /eventText: Hi Bo", play.Screen);
	}

	[Fact]
	public void TheirAnswerShowsInTheModalThenOnTheBoard()
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		long matchId = play.StartedMatch(bo);
		// The player's question is posted before sign-in, so Bo's reply lands on a question the
		// game already knows.
		long questionId = (long)new Opponent(play.Me).Ask(matchId, "Does she wear glasses?")["id"];
		play.SignIn();
		play.OpenMatch();
		bo.Reply(matchId, questionId, "yes");
		bo.Ask(matchId, "Is yours tall?");
		// Bo's reply modal comes before the modal for Bo's new question, which only shows after
		// closing.
		play.See("TheirReplyModalManager/modal/answerText: YES");
		Assert.Contains("TheirReplyModalManager/modal/questionText: Does she wear glasses?", play.Screen);
		play.Tap("closeButton");
		play.See("AnswerThemModalManager/modal/dialogText: Is yours tall?");
		play.Tap("noButton");
		play.See("opponentAnswerText: YES!");
		Assert.Contains("userLastQuestionText: Does she wear glasses?", play.Screen);
		// BoardPart reads the board's private yes material, so the banner is compared by
		// reference.
		Assert.Same(BoardPart("yesMaterial"), Play.Find<Image>("answerBanner").material);
		play.Until(() => (string)bo.Match(matchId)["mostRecentQuestion"]["answer"] == "no", "the answer on the server");
	}

	[Fact]
	public void ChatsShowInTheLogCountOnTheBadgeAndPromptFromAnotherMatch()
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		long matchId = play.StartedMatch(bo);
		var cy = new Opponent(play.OtherFriend);
		long otherId = (long)cy.Invite(play.Me)["id"];
		play.SignIn();
		play.OpenMatch();
		play.Tap("chatButton");
		play.Type("chatInput", "Hello Bo");
		play.Tap("chatSendButton");
		play.See("[User Event Cell] /eventText: Hello Bo");
		// The server's event list for the match returns the player's chat as its first entry.
		Assert.Equal("Hello Bo", (string)bo.Send("GET", "/match/" + matchId + "/event")["data"][0]["chat"]);
		bo.Chat(matchId, "Hi Ann");
		play.See("[Opp Event Cell] /eventText: Hi Ann");
		// An incoming chat while the log is closed raises the badge count to one.
		play.See("chatBadgeText: 1");
		play.Wait(1);
		Assert.Contains("[User Event Cell] /eventText: Hello Bo", play.Screen);
		play.Tap("chatButton");
		Assert.DoesNotContain("chatBadgeText", play.Screen);
		cy.Chat(otherId, "Are you there?");
		// Cy's chat push comes from another match, and answering Reply! switches the open match to
		// Cy's.
		play.Answer("Reply!");
		play.See("centerText: Cy");
		Assert.Equal(otherId, MatchStateMachine.Instance.Match.id);
	}

	[Fact]
	public void EnteringAMatchListsItsEventsOldestFirst()
	{
		using var play = new Play();
		var bo = new Opponent(play.Friend);
		var me = new Opponent(play.Me);
		long matchId = play.StartedMatch(bo);
		// Each side answers the other's question over HTTP, so the log holds two answered
		// questions and two chats in a known order.
		bo.Reply(matchId, (long)me.Ask(matchId, "Does she wear glasses?")["id"], "yes");
		me.Reply(matchId, (long)bo.Ask(matchId, "Is yours tall?")["id"], "no");
		bo.Chat(matchId, "Good one");
		me.Chat(matchId, "Thanks");
		play.SignIn();
		play.OpenMatch();
		play.Tap("chatButton");
		play.See("[User Event Cell] /eventText: Thanks");
		string[] rows = play.Screen.Split('\n').Where(line => line.Contains("Event Cell] /")).ToArray();
		// Each row is cut after "] /", so only the element name and text are compared, in log
		// order.
		Assert.Equal(new[] { "questionText: Does she wear glasses?", "answerText: Yes!", "questionText: Is yours tall?", "answerText: No!", "oppNameText: Bo asked", "eventText: Good one", "eventText: Thanks" },
			rows.Select(line => line.Split("] /")[1]));
		// The player's question cells and the opponent's use fixed, different background colours.
		Assert.Equal(new Color32(60, 193, 0, 255), (Color32)Play.Find<Image>("[User Question Event Cell] /background").color);
		Assert.Equal(new Color32(244, 43, 23, 255), (Color32)Play.Find<Image>("[Opponent Question Event Cell] /background").color);
		// Each profile picture must change from its cell's default sprite once the sender's
		// picture loads.
		play.Until(() => Play.Find<Image>("[Opp Event Cell] /profilePic").sprite != Play.Find<OppChatCellView>("[Opp Event Cell] ").defaultSprite
			&& Play.Find<Image>("[User Event Cell] /profilePic").sprite != Play.Find<UserChatCellView>("[User Event Cell] ").defaultSprite, "the senders' pictures");
	}

	/// <summary>
	/// Reads a non-public instance field of the live board controller by name, so a renamed field
	/// makes GetField return null and GetValue throw.
	/// </summary>
	static object BoardPart(string field) =>
		typeof(GameboardViewController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameboardViewController.Instance);

	/// <summary>
	/// Gives null while the tile is not yet in the scene, which lets Until poll for it.
	/// </summary>
	static ToggleTile Tile(int index) => SceneInput.Find("Tile " + index)?.GetComponent<ToggleTile>();
}
