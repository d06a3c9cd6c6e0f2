/*
 * Turns an incoming push notification into a static C# event, keyed by its type and passing the
 * match id and message. Every call first asks the backend for a fresh match list, whatever the
 * type.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class FirebaseNotificationHandler
{
	public static event UnityAction<long, string> OpponentSentInvite;
	public static event UnityAction<long, string> OpponentChoseCandidate;
	public static event UnityAction<long, string> OpponentSentChat; 
	public static event UnityAction<long, string> OpponentResigned; 
	public static event UnityAction<long, string> OpponentGuessed; 
	public static event UnityAction<long, string> OpponentSentQuestion; 

	private static string logClass;
	/// <summary>
	/// The refresh runs before the type is checked, so even an unknown type triggers a match fetch.
	/// A known type with no subscribers does nothing further.
	/// </summary>
	public static void ExecuteNotificationAction(string msg, string msgType, long matchId)
	{
		logClass = "FirebaseNotificationHandler";
		RefreshMatches();

		msgType = msgType.Trim(); // remove whitespaces
		Logger.Instance.Log(logClass + "_ExecuteNotificationAction", string.Format("msg / msgType / matchId= {0} / {1} / {2}", msg, msgType, matchId));
		// The map is rebuilt on each call from each event's subscribers as they are now. For
		// example, msgType " chat " is trimmed to "chat", which invokes OpponentSentChat(matchId,
		// msg).
		Dictionary<string, UnityAction<long, string>> dict = new Dictionary<string, UnityAction<long, string>>();
		dict.Add("invite", OpponentSentInvite);
		dict.Add("silent", OpponentChoseCandidate);
		dict.Add("resign", OpponentResigned);
		dict.Add("question", OpponentSentQuestion);
		dict.Add("chat", OpponentSentChat);
		dict.Add("guess", OpponentGuessed);

		if (dict.ContainsKey(msgType))
		{
			if (dict[msgType] != null)
				dict[msgType].Invoke(matchId, msg);
		}
		else
		{
			Logger.Instance.LogError(logClass + "_ExecuteNotificationAction", "unknown notification type= " + msgType);
		}
	}

	private static void RefreshMatches()
	{
		// With all three arguments null, the request goes to plain "/match" with no query and no
		// caller callback. The result reaches the UI only through FetchMatchesJSON.
		MonoSingleton<GuessFriendsAPI>.Instance.FetchMatchesAPICall(null, null, null);
	}
}
