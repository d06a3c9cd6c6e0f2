// One short test a job of the game, each run through the host's scene as a player plays it.
using Xunit;

public class JobTests
{
	[Fact]
	public void SignInReachesTheGameMenu()
	{
		using var play = new Play();
		play.SignIn();
		Assert.Contains("No matches yet", play.Screen);
	}

	[Fact]
	public void PullingTheEmptyMatchListDownFetchesItAgain()
	{
		using var play = new Play();
		play.SignIn();
		Assert.Contains("noGamesMessage", play.Screen);
		new Opponent(play.Me).Invite(play.OtherFriend);
		play.Scroll("MatchViewController/myScroller", -500);
		play.See("[Match Cell] /matchInfo: " + GFConstants.MatchCallToAction.invited);
		Assert.Contains("[Header] invited/headerText: Invited", play.Screen);
		Assert.DoesNotContain("noGamesMessage", play.Screen);
	}

	[Fact]
	public void InviteFriendsCreatesInvitedMatches()
	{
		using var play = new Play();
		play.SignIn();
		play.Tap("inviteButton");
		play.See("Friend Invites Successfully Sent!");
		play.Answer("Ok");
		play.See("Invited");
		play.See(": Bo");
		play.See(": Cy");
	}
}
