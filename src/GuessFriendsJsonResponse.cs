/*
 * Container classes for the backend's replies, each pairing fields named after the reply's JSON
 * keys with a static CreateFromJSON that forwards to JsonUtility.FromJson. Most build on GFNode
 * structs, and list replies keep their items in a data array because JsonUtility cannot parse a
 * bare top-level array. FetchAMatchInfo and DeleteMatchInfo repeat the field set of
 * GFNode.MatchNode so a single match reply can be read directly, and ResponseToNodeAdapter turns
 * FetchAMatchInfo back into that struct. Parsing checks no content: unknown keys are dropped and
 * missing ones keep defaults.
 */
using UnityEngine;
using System;

/**
 * GuessFriendsJsonResponse.cs
 * 
 * A helper container class for JSON converted to our structs
 */

[Serializable]
public class GuessFriendsJsonResponse 
{
	/// <summary>
	/// Parses into ResignMatchInfo exactly as ResignMatchInfo.CreateFromJSON does, so either call
	/// gives the same result.
	/// </summary>
	public static ResignMatchInfo CreateFromJSON(string jsonString){
		return JsonUtility.FromJson<ResignMatchInfo>(jsonString);
	}

	#region Login

	[Serializable]
	public class LoginInfo
	{
		public string token;
		public GFNode.LoginNode user;
		/// <summary>
		/// Absent keys leave their fields at default, so a reply carrying only reason still parses,
		/// with user.id left at 0.
		/// </summary>
		public string reason;

		public static LoginInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<LoginInfo>(jsonString);
		}
	}

	#endregion

	#region Config

	[Serializable]
	public class ConfigInfo
	{
		public GFNode.ConfigNode data;

		public static ConfigInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<ConfigInfo>(jsonString);
		}
	}

	#endregion

	#region User

	[Serializable]
	public class UserInfo
	{
		public long id;
		public string name;
		public string fbUserID;
		public string createdAt;
		public string updatedAt;

		public static UserInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<UserInfo>(jsonString);
		}
	}

	#endregion

	#region CreateEvent

	[Serializable]
	public class CreateEventInfo
	{
		public string type;
		public long sender;
		public long match;
		public string chat;
		public string question;
		public string answer;
		public string guess;
		public long id;
		public string createdAt;
		public string updatedAt;

		public static CreateEventInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<CreateEventInfo>(jsonString);
		}
	}

	#endregion

	#region CreateMatch

	[Serializable]
	public class CreateMatchInfo
	{
		/// <summary>
		/// data is an array even when one match is created, so check it before reading data[0].
		/// </summary>
		public GFNode.MatchNode[] data;

		public static CreateMatchInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<CreateMatchInfo>(jsonString);
		}
	}

	#endregion

	#region DeleteMatch

	[Serializable]
	public class DeleteMatchInfo
	{
		/// <summary>
		/// Same fields as FetchAMatchInfo plus status; ResponseToNodeAdapter accepts only
		/// FetchAMatchInfo, so this class cannot be passed to it.
		/// </summary>
		public string status;
		public GFNode.PlayerNode creator;
		public GFNode.PlayerNode challenger;
		public GFNode.RecentQuestionNode mostRecentQuestion;
		public long winner;
		public GFNode.RecentQuestionNode secondMostRecentQuestion;
		public GFNode.CandidateNode creatorCandidate;
		public GFNode.CandidateNode challengerCandidate;
		public long creatorBoardMask;
		public long challengerBoardMask;
		public string fbRecipientID;
		public string fbRequestID;
		public string endState;
		public long id;
		public string createdAt;
		public string updatedAt;
		public string userState;
		public string userResignOption;

		public static DeleteMatchInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<DeleteMatchInfo>(jsonString);
		}
	}

	#endregion

	#region FetchCandidates

	[Serializable]
	public class FetchCandidatesInfo
	{
		public GFNode.CandidateNode[] data;

		public static FetchCandidatesInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<FetchCandidatesInfo>(jsonString);
		}
	}

	#endregion

	#region FetchMatches

	[Serializable]
	public class FetchMatchesInfo
	{
		public GFNode.MatchNode[] data;

		public static FetchMatchesInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<FetchMatchesInfo>(jsonString);
		}
	}

	#endregion

	#region FetchAMatch

	[Serializable]
	public class FetchAMatchInfo
	{
		/// <summary>
		/// Field for field the same as GFNode.MatchNode, which ResponseToNodeAdapter relies on; a
		/// field added here or there needs a matching line in that adapter or it stays at default.
		/// </summary>
		public GFNode.PlayerNode creator;
		public GFNode.PlayerNode challenger;
		public GFNode.RecentQuestionNode mostRecentQuestion;
		public long winner;
		public GFNode.RecentQuestionNode secondMostRecentQuestion;
		public GFNode.CandidateNode creatorCandidate;
		public GFNode.CandidateNode challengerCandidate;
		public long creatorBoardMask;
		public long challengerBoardMask;
		public string fbRecipientID;
		public string fbRequestID;
		public string endState;
		public long id;
		public string createdAt;
		public string updatedAt;
		public string userState;
		public string userResignOption;

		public static FetchAMatchInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<FetchAMatchInfo>(jsonString);
		}
	}

	#endregion

	#region FetchMatchEvents

	[Serializable]
	public class FetchMatchEventsInfo
	{
		public GFNode.EventNode[] data;
		/// <summary>
		/// paging arrives beside data, so one parse returns both the events and the limit, skip and
		/// total the reply reported.
		/// </summary>
		public GFNode.PagingNode paging;

		public static FetchMatchEventsInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<FetchMatchEventsInfo>(jsonString);
		}
	}

	#endregion

	#region FetchMutualFriends

	[Serializable]
	public class FetchMutualFriendsInfo
	{
		/// <summary>
		/// Mutual friends come back as CandidateNode values, the same shape FetchCandidatesInfo
		/// uses, so code written for candidates handles both lists.
		/// </summary>
		public GFNode.CandidateNode[] data;

		public static FetchMutualFriendsInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<FetchMutualFriendsInfo>(jsonString);
		}
	}

	#endregion

	#region ResignMatch

	[Serializable]
	public class ResignMatchInfo
	{
		public GFNode.PlayerNode creator;
		public GFNode.PlayerNode challenger;
		public string fbRecipientID;
		public string state;
		/// <summary>
		/// Unlike MatchNode, this reply carries a state string and per-player tokens but no
		/// candidates, board masks or questions, so it cannot stand in for a match struct.
		/// </summary>
		public string creatorPlayerToken;
		public string challengerPlayerToken;
		public long id;
		public long winner;
		public string createdAt;
		public string updatedAt;

		public static ResignMatchInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<ResignMatchInfo>(jsonString);
		}
	}

	#endregion

	#region SelectACandidate

	[Serializable]
	public class SelectACandidateInfo
	{
		public GFNode.PlayerNode creator;
		public string fbRecipientID;
		public string state;
		public GFNode.CandidateNode creatorCandidate;
		public GFNode.CandidateNode challengerCandidate;
		public long id;
		public string createdAt;
		public string updatedAt;

		public static SelectACandidateInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<SelectACandidateInfo>(jsonString);
		}
	}

	#endregion

	#region AnswerAQuestion

	[Serializable]
	public class AnswerAQuestionInfo
	{
		public long id;
		public long sender;
		public string type;
		public string question;
		public long match;
		public string createdAt;
		public string updatedAt;
		public string answer;

		public static AnswerAQuestionInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<AnswerAQuestionInfo>(jsonString);
		}
	}

	#endregion
}
