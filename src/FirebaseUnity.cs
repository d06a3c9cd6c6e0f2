/*
 * Connects the game to Firebase Cloud Messaging. SetupFirebase makes sure Firebase's dependencies
 * are available and only then subscribes OnMessageReceived and OnTokenReceived to the messaging
 * events, which OnDisable removes again. Incoming message data is scanned for match, type and
 * alert entries, and when a nonzero match id is found they are passed to
 * FirebaseNotificationHandler.ExecuteNotificationAction. A new registration token is sent to the
 * game's API through GuessFriendsAPI.
 */
using UnityEngine;

using Firebase;
using Firebase.Messaging;
using System.Collections.Generic;
using Facebook.Unity;

public class FirebaseUnity : MonoSingleton<FirebaseUnity> {
	
    /// <summary>
    /// Set to the class name in Start and used as the tag for this class's log lines.
    /// </summary>
    string logClass;
	/// <summary>
	/// Stays UnavailableOther until SetupFirebase runs its first dependency check.
	/// </summary>
	DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    protected FirebaseUnity() { } // guarantee this will be always a singleton only - can't use the constructor!

    void Start()
    {
		logClass = GetType ().Name;
    }

    void OnDisable()
    {
        // Removing a handler that was never added does nothing, so this is harmless even if
        // SetupFirebase never reached RegisterEvents.
        UnregisterEvents();
    }

    /// <summary>
    /// Registers the events with the Firebase Notification service.
    /// https://firebase.google.com/docs/cloud-messaging/unity/monitor-refresh-token
    /// </summary>
    void RegisterEvents()
    {
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        FirebaseMessaging.TokenReceived += OnTokenReceived;
    }

    void UnregisterEvents()
    {
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
    }

    public void SetupFirebase()
    {
        // If the first check fails, dependencies are repaired asynchronously and checked again
        // inside the continuation. Handlers are registered only once the status is Available, so
        // an unresolved setup receives no messages or tokens and only logs the final status.
        dependencyStatus = FirebaseApp.CheckDependencies();
        if (dependencyStatus != DependencyStatus.Available)
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == DependencyStatus.Available)
                {
                    RegisterEvents();
                }
                else
                {
					MonoSingleton<Logger>.Instance.LogError(logClass, "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
        else
        {
            RegisterEvents();
        }
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
		MonoSingleton<Logger>.Instance.Log(logClass + "_OnMessageReceived", "Received a new message");

        long matchId = 0;
        string type = string.Empty, msg = string.Empty;

        // Keys match case-insensitively, and a repeated key overwrites the earlier value. For
        // example, {"Match":"42","type":"turn","alert":"Your move"} leads to
        // ExecuteNotificationAction("Your move", "turn", 42).
        foreach (KeyValuePair<string,string> data in e.Message.Data)
        {
			MonoSingleton<Logger>.Instance.Log(logClass, string.Format ("Data key/value: {0} / {1}", data.Key, data.Value));

            if (data.Key.Equals("match", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // A non-numeric or out-of-range value leaves matchId at 0, which drops the message
                // below.
                if (!long.TryParse(data.Value, out matchId))
                {
                    matchId = 0;
                }
            }
            else if (data.Key.Equals("type", System.StringComparison.InvariantCultureIgnoreCase))
            {
                type = (data.Value ?? string.Empty).ToString();
            }
            else if (data.Key.Equals("alert", System.StringComparison.InvariantCultureIgnoreCase))
            {
                msg = (data.Value ?? string.Empty).ToString();
            }
        }

        // Zero means no usable match id, so no action is run; type and alert alone are not enough.
        if (matchId == 0)
        {
			MonoSingleton<Logger>.Instance.Log(logClass, "GCMUnity.HandleActionGCMPushReceived# match value was empty or invalid");
            return;
        }

        FirebaseNotificationHandler.ExecuteNotificationAction(msg, type, matchId);
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
		MonoSingleton<Logger>.Instance.Log(logClass, "Received Registration Token");
		// The null second argument is passed unchanged to UpdateUserAPICall.
		MonoSingleton<GuessFriendsAPI>.Instance.UpdateUserAPICall(token.Token, null);
    }

    private void HandleActionGCMPushReceived(string message, Dictionary<string, object> data)
    {
		MonoSingleton<Logger>.Instance.Log(logClass, "GCMUnity.HandleActionGCMPushReceived# message=" + message);

        // Pushes are ignored unless a stored access token exists and Facebook reports a logged-in
        // user.
        if (!DoesUserHaveValidAccessTokens())
        {
            return;
        }

        long matchId = 0;
        string type = string.Empty;

        foreach (KeyValuePair<string, object> pair in data)
        {
			MonoSingleton<Logger>.Instance.Log(logClass, "Data key/value: " + pair.Key + " / " + (pair.Value ?? 0).ToString());

            if (pair.Key.Equals("match", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // A null value becomes "0", which parses to 0 and so ends in the same early return
                // as a missing key.
                if (!long.TryParse((pair.Value ?? 0).ToString(), out matchId))
                {
                    matchId = 0;
                }
            }
            else if (pair.Key.Equals("type", System.StringComparison.InvariantCultureIgnoreCase))
            {
                type = (pair.Value ?? string.Empty).ToString();
            }
        }

        if (matchId.Equals(0L))
        {
			MonoSingleton<Logger>.Instance.Log(logClass, "GCMUnity.HandleActionGCMPushReceived# match value was empty or invalid");
            return;
        }

        FirebaseNotificationHandler.ExecuteNotificationAction(message, type, matchId);
    }

    private void HandleActionGCMPushLaunched(string message, Dictionary<string, object> data)
    {
		MonoSingleton<Logger>.Instance.Log(logClass, "HandleActionGCMPushLaunched# message=" + message);

        foreach (KeyValuePair<string, object> pair in data)
        {
			MonoSingleton<Logger>.Instance.Log(logClass, "Data key/value: " + pair.Key + " / " + (pair.Value ?? string.Empty).ToString());

            if (pair.Key.Equals("match", System.StringComparison.InvariantCultureIgnoreCase))
            {
                string intentMatchId = (pair.Value ?? string.Empty).ToString();
                long gcmMatchId;

                if (!long.TryParse(intentMatchId, out gcmMatchId))
                {
                    gcmMatchId = 0;
                }
            }
        }
    }

    public static bool DoesUserHaveValidAccessTokens()
    {
        string accessToken = PlayerPrefs.GetString(GFConstants.Session.gf_accesstoken_key, string.Empty);
        // Both parts must hold: a non-empty access token saved in PlayerPrefs and an active
        // Facebook login.
        return !string.IsNullOrEmpty(accessToken) && Facebook.Unity.FB.IsLoggedIn;
    }
}
