// One short test a job of the game, each run through the host's scene as a player plays it.
using Newtonsoft.Json.Linq;
using UnityEngine;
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
