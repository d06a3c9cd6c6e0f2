/*
 * Rebuilds a GFNode.MatchNode from a parsed FetchAMatchInfo by copying each of its seventeen
 * fields, so code that keeps matches as MatchNode can also take a single fetched match.
 */
using UnityEngine;

public class ResponseToNodeAdapter {

	/*
	 * Converts a GuessFriendsJsonResponse.FetchAMatchInfo object to a GFNode.MatchNode object
	 */
	public static GFNode.MatchNode MatchResponseToGFMatchNode(GuessFriendsJsonResponse.FetchAMatchInfo fetchAMatchInfo) {
		// Nested structs are copied by value, so edits to the returned node leave fetchAMatchInfo
		// untouched; a null argument throws NullReferenceException on the first read.
		GFNode.MatchNode matchNode = new GFNode.MatchNode {
			creator = fetchAMatchInfo.creator,
			challenger = fetchAMatchInfo.challenger,
			mostRecentQuestion = fetchAMatchInfo.mostRecentQuestion,
			winner = fetchAMatchInfo.winner,
			secondMostRecentQuestion = fetchAMatchInfo.secondMostRecentQuestion,
			creatorCandidate = fetchAMatchInfo.creatorCandidate,
			challengerCandidate = fetchAMatchInfo.challengerCandidate,
			creatorBoardMask = fetchAMatchInfo.creatorBoardMask,
			challengerBoardMask = fetchAMatchInfo.challengerBoardMask,
			fbRecipientID = fetchAMatchInfo.fbRecipientID,
			fbRequestID = fetchAMatchInfo.fbRequestID,
			endState = fetchAMatchInfo.endState,
			id = fetchAMatchInfo.id,
			createdAt = fetchAMatchInfo.createdAt,
			updatedAt = fetchAMatchInfo.updatedAt,
			userState = fetchAMatchInfo.userState,
			userResignOption = fetchAMatchInfo.userResignOption
		};
		return matchNode;
	}

	
}
