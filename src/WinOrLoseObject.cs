/*
 * Plain data holder pairing a player's name with the name and image URL of that player's secret
 * friend. The two static builders fill one for the winner or the loser of a match by asking
 * MatchStateMachine's static getters.
 */
using UnityEngine;

public class WinOrLoseObject
{
    public WinOrLoseObject(string friendName, string friendSFName, string friendSFImageUrl)
    {
        Name = friendName;
        SecretFriendName = friendSFName;
        SecretFriendImageUrl = friendSFImageUrl;
    }

    public string Name { get; set; }
    public string SecretFriendName { get; set; }
    public string SecretFriendImageUrl { get; set; }

    public static WinOrLoseObject BuildWinnerObject(GFNode.MatchNode match)
    {
        // The match is only passed through; MatchStateMachine decides who the winner is for each
        // of the three reads.
        string winnerName = MatchStateMachine.GetWinnerName(match);
        string winnerSFName = MatchStateMachine.GetWinnerSFName(match);
        string winnerSFImageUrl = MatchStateMachine.GetWinnerSFImageUrl(match);

        return new WinOrLoseObject(winnerName, winnerSFName, winnerSFImageUrl);
    }

    public static WinOrLoseObject BuildLoserObject(GFNode.MatchNode match)
    {
        // Mirrors BuildWinnerObject, reading the loser's three values instead.
        string loserName = MatchStateMachine.GetLoserName(match);
        string loserSFName = MatchStateMachine.GetLoserSFName(match);
        string loserSFImageUrl = MatchStateMachine.GetLoserSFImageUrl(match);

        return new WinOrLoseObject(loserName, loserSFName, loserSFImageUrl);
    }
}
