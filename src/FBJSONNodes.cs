/*
 * Declares plain serializable structs whose public field names match Facebook Graph response keys,
 * so JsonUtility can fill them, and the containers in FBJSONResponse nest these types as fields.
 * The wrapper classes InvitedFriend, BasicInvitedFriend, MutualFriend and AuthFriend hold no
 * fields of their own; they only group the structs for each response shape, which lets groups
 * reuse names like PictureNode and PagingNode without clashing. Keys absent from a response leave
 * the matching field at its default, so callers get zero, false or null rather than an error.
 */
using UnityEngine;
using System;

/**
 * FBJSONNodes.cs
 * 
 * A helper script to parse our data from JSON
 */

[Serializable]
public class FBJSONNodes 
{
	/** Picture of Facebook user **/
	[Serializable]
	public struct PicDataNode
	{
		/// <summary>
		/// Filled from the data object nested under a picture key, as in picture.data.url; height
		/// and width are numeric here, while MutualFriend's picture node declares them as strings.
		/// </summary>
		public bool is_silhouette;
		public string url;
		public long height;
		public long width;
	}
	[Serializable]
	public struct PictureNode{ public PicDataNode data; }

	/** Invited Friend FBJSONNode - requires P.I *****/
	public class InvitedFriend
	{
		[Serializable]
		public struct PicDataNode
		{
			public bool is_silhouette;
			public string url;
		}

		[Serializable]
		public struct PictureNode{ public PicDataNode data; }


		[Serializable]
		public struct InvitedFriendNode{
			public string id;
			public string name;
			public PictureNode picture;
		}

		[Serializable]
		public struct CursorsNode{
			public string before;
			public string after;
		}

		[Serializable]
		public struct PagingNode{ 
			public string next;
			public CursorsNode cursors;
		}

		[Serializable]
		public struct DataNode{ public InvitedFriendNode[] data;}
	}

	public class BasicInvitedFriend
	{
		[Serializable]
		public struct BasicInvitedFriendNode{ 
			public string id;
			public string name;
		}
	}

	/** Mutual Friend FBJSONNode - requires Friends List Permission *****/
	public class MutualFriend
	{
		[Serializable]
		public struct DataNode{
			public string height;
			public bool is_silhouette;
			public string url;
			public string width;
		}
		[Serializable]
		public struct PictureNode{ public DataNode data; }


		[Serializable]
		public struct MutualFriendNode{
			public string name;
			public string token;
			public PictureNode picture;
			public string id;
		}

		[Serializable]
		public struct CursorsNode{
			public string before;
			public string after;
		}

		[Serializable]
		public struct PagingNode{ 
			public CursorsNode cursors;
		}

		[Serializable]
		public struct SummaryNode{
			public string total_count;
		}
	}

	/** Logged in Friend FBJSONNode - requires Friends List Permission *****/
	public class AuthFriend
	{
		[Serializable]
		public struct AuthFriendNode{
			public string id;
			public string name;
		}

		[Serializable]
		public struct PagingNode{
			public string next;
		}

		[Serializable]
		public struct SummaryNode{
			public int total_count;
		}

		[Serializable]
		public struct DataNode{
			public AuthFriendNode[] data;
			public PagingNode paging;
			public SummaryNode summary;
		}
	}
}
