/*
 * Defines serializable structs that mirror the backend's JSON, both for parsing replies (config,
 * login, events, players, matches, candidates, paging) and for shapes named as requests such as
 * LoginRequestNode or NewMatchRequestNode. They are value types, so assigning one copies every
 * field, nested structs included, though arrays such as NewMatchRequestNode.data are shared by
 * reference. GuessFriendsJsonResponse embeds them, and ResponseToNodeAdapter builds a MatchNode
 * from a fetched match.
 */
using UnityEngine;
using System;

/**
 * GFNode.cs
 * 
 * A helper script to parse our data from JSON
 */
namespace GFNode
{
	#region Config

	[Serializable]
	public struct ConfigNode{
		public string baseURL;
		public string howToURL;
		public ConfigVersionNode version;
		public ConfigShareMsgNode shareMessage;
	}

	[Serializable]
	public struct ConfigVersionNode{
		public ConfigVersionOSNode android;
		public ConfigVersionOSNode ios;
	}

	[Serializable]
	public struct ConfigVersionOSNode{
		public string storeURL;
		/// <summary>
		/// Versions are strings, so a consumer must parse them (for example into System.Version)
		/// before comparing; as plain text "1.10" would sort before "1.9".
		/// </summary>
		public string currentVersion;
		public string minVersion;
	}

	[Serializable]
	public struct ConfigShareMsgNode{
		public ConfigShareMsgOSNode ios;
		public ConfigShareMsgOSNode android;
	}

	[Serializable]
	public struct ConfigShareMsgOSNode{
		public string message;
		public string url;
	}

	#endregion

	#region Login Node

	[Serializable]
	public struct LoginNode{
		public string name;
		public string fbUserID;
		public string pushToken;
		public long badge;
		public long id;
		/// <summary>
		/// Timestamps stay as raw strings; nothing here parses them, so ordering or date math has
		/// to convert them first.
		/// </summary>
		public string createdAt;
		public string updatedAt;
	}

	[Serializable]
	public struct LoginRequestNode{
		public string fbUserID;
		public string fbToken;
	}

	[Serializable]
	public struct UpdateUserRequestNode{
		public string pushToken;
		public string fbToken;
	}

	#endregion

	#region Event Node

	[Serializable]
	public struct EventNode{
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
	}

	[Serializable]
	public struct EventRequestNode{
		public string type;
		public string chat;
		public string question;
		public string answer;
		public string guess;
	}

	#endregion

	#region Player Node
	[Serializable]
	public struct PlayerNode{
		public string name;
		public string fbUserID;
		public long id;
		public string createdAt;
		public string updatedAt;
	}
	#endregion

	#region Recent Question Node
	[Serializable]
	public struct RecentQuestionNode{
		public string type;
		public string question;
		public string answer;
		public long id;
		public string createdAt;
		public string updatedAt;
		public long sender;
		public long guess;
	}

	[Serializable]
	public struct QuestionPostNode{
		public string type;
		public string question;
	}
	#endregion

	#region Candidate Node
	[Serializable]
	public struct CandidateNode{
		public string name;
		public string imageURL;
		public long id;
		public string createdAt;
		public string updatedAt;
	}
	#endregion

	#region Match Node

	/// <summary>
	/// When a reply omits a nested object such as challenger or mostRecentQuestion, JsonUtility
	/// leaves that struct at its default, so its id reads 0; callers cannot tell an absent player
	/// from one with id 0 by this struct alone.
	/// </summary>
	[Serializable]
	public struct MatchNode{
		public PlayerNode creator;
		public PlayerNode challenger;
		public RecentQuestionNode mostRecentQuestion;
		public long winner;
		public RecentQuestionNode secondMostRecentQuestion;
		public CandidateNode creatorCandidate;
		public CandidateNode challengerCandidate;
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
	}
		
	/* Used to create a new match*/
	[Serializable]
	public struct NewMatchNode{
		public string fbRecipientID;
		public string fbRequestID;
	}

	[Serializable]
	public struct NewMatchRequestNode{
		/// <summary>
		/// The array sits under data because JsonUtility only handles an object at the top level,
		/// not a bare array.
		/// </summary>
		public NewMatchNode[] data;
	}

	#endregion

	#region Challenger

	/* Used when we challenge a new friend*/
	[Serializable]
	public struct ChallengerRequestNode{
		/// <summary>
		/// Holds only the candidate id, not a full CandidateNode like the challengerCandidate field
		/// of MatchNode.
		/// </summary>
		public long challengerCandidate;
	}

	[Serializable]
	public struct ChallengerBoardMaskRequestNode{
		public long challengerBoardMask;
	}


	#endregion

	#region Creator
	/* Used when we pick who our challenger will be*/
	[Serializable]
	public struct CreatorRequestNode{
		public long creatorCandidate; /*candidate id*/
	}

	[Serializable]
	public struct CreatorBoardMaskRequestNode{
		public long creatorBoardMask;
	}
	#endregion

	#region Paging
	[Serializable]
	public struct PagingNode{
		public long limit;
		public long skip;
		public long total;
	}
	#endregion
}
