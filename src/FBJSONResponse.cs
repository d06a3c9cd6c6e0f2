/*
 * Top-level containers that each map one whole Facebook response onto FBJSONNodes structs through
 * a static CreateFromJSON, which hands the text straight to JsonUtility.FromJson. Field names must
 * equal the JSON keys exactly; unknown keys are ignored and missing ones keep their defaults.
 */
using UnityEngine;
using System;

/**
 * FBJSONResponse.cs
 * 
 * A helper container class for JSON converted to our structs
 */

[Serializable]
public class FBJSONResponse 
{
	#region AppRequest

	[Serializable]
	public class AppRequestInfo
	{
		public string to;
		public string callback_id;
		public string request;
		/// <summary>
		/// cancelled and did_complete are read as strings, so callers compare text rather than test
		/// a bool.
		/// </summary>
		public string cancelled;
		public string did_complete;

		public static AppRequestInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<AppRequestInfo>(jsonString);
		}
	}

	#endregion

	#region AuthFriends - *** Only works with permission

	[Serializable]
	public class AuthFriendsInfo
	{
		public FBJSONNodes.AuthFriend.DataNode friends;
		public string id;
		public string name;

		public static AuthFriendsInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<AuthFriendsInfo>(jsonString);
		}
	}

	#endregion

	#region GraphInfo

	[Serializable]
	public class GraphMeInfo
	{
		public string id;
		public string name;
		public FBJSONNodes.PictureNode picture;

		public static GraphMeInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<GraphMeInfo>(jsonString);
		}
	}

	#endregion

	#region Invitable Friend Info - *** Only works with permission

	[Serializable]
	public class BasicInvFriendsInfo
	{
		public FBJSONNodes.BasicInvitedFriend.BasicInvitedFriendNode data;

		public static BasicInvFriendsInfo CreateFromJSON(string json){
			// JsonUtility needs an object at the top level, so the raw text is placed as the value
			// of a data key; the doubled braces in the format string become literal braces,
			// turning {"id":"7","name":"Ann"} into {"data": {"id":"7","name":"Ann"}}. Because data
			// is a single node, the input has to be one JSON object for data to be filled.
			string jsonString = string.Format("{{\"data\": {0}}}",json);
			return JsonUtility.FromJson<BasicInvFriendsInfo>(jsonString);
		}
	}

	[Serializable]
	public class InvFriendsInfo
	{
		public FBJSONNodes.InvitedFriend.DataNode invitable_friends;
		public FBJSONNodes.InvitedFriend.PagingNode paging;

		public static InvFriendsInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<InvFriendsInfo>(jsonString);
		}
	}
	#endregion

	#region Mutual Friend - *** Only works with permission

	[Serializable]
	public class MutualFriendInfo
	{
		public FBJSONNodes.MutualFriend.MutualFriendNode[] data;
		public FBJSONNodes.MutualFriend.PagingNode paging;
		public FBJSONNodes.MutualFriend.SummaryNode summary;



		public static MutualFriendInfo CreateFromJSON(string jsonString){
			return JsonUtility.FromJson<MutualFriendInfo>(jsonString);
		}
	}


	#endregion
}
