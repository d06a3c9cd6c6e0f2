/*
 * Sends game and ad events to Firebase Analytics, and also to the Facebook app-event log when they
 * carry parameters, and sets the Firebase user ID and user properties. Each public Track method
 * builds a fixed event name and an optional string-valued parameter dictionary, then hands both to
 * TrackEvent, which does nothing off Android. Firebase takes its parameters as an array, so
 * ObjDictToParameterArray converts the dictionary first. Every member is static and nothing is
 * kept between calls.
 */
using System.Collections.Generic;
using Facebook.Unity;

public class Analytics
{
    /// <summary>
    /// Sets the Firebase user ID that later events are attributed to; it is reached through
    /// UpdateUserFacebookID and, unlike TrackEvent, has no Android check.
    /// </summary>
    private static void UpdateUserID(string userID)
    {
        Firebase.Analytics.FirebaseAnalytics.SetUserId(userID);
    }

    /// <summary>
    /// Every Track method ends up here. Off Android the call returns without logging anything. A
    /// null or empty dictionary takes the no-parameter path, which reaches Firebase only. A
    /// non-empty one goes to both Firebase and Facebook, so parameterless events such as play_again
    /// never reach Facebook.
    /// </summary>
    private static void TrackEvent(string name, Dictionary<string, object> parmsDict = null)
    {
        string methodTag = "Analytics_TrackEvent";
        if (PlatformChecker.IsAndroidPlatform())
        {
            MonoSingleton<Logger>.Instance.Log(methodTag, string.Format("Tracking event: {0}", name));
            if (parmsDict != null && parmsDict.Count > 0)
            {
                // Sending to Firebase
                Firebase.Analytics.Parameter[] param = ObjDictToParameterArray(parmsDict);
                Firebase.Analytics.FirebaseAnalytics.LogEvent(name, param);

                // Sending to Facebook
                FB.LogAppEvent(name, null, parmsDict);
            }
            else
            {
                // Sending to Firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent(name);
            }
        }
    }

    /// <summary>
    /// Sets a named Firebase user property to the given string; like UpdateUserID it runs on every
    /// platform.
    /// </summary>
    private static void UpdateUserValue(string name, string value)
    {
        Firebase.Analytics.FirebaseAnalytics.SetUserProperty(name, value);
    }

    #region Ad Tracking

    /// <summary>
    /// Logs one create_match event per entry, each carrying that match's fbRequestID, so three new
    /// matches send three separate events and an empty array sends none.
    /// </summary>
    public static void TrackCreateMatches(GFNode.NewMatchNode[] matches)
    {
        for (int i = 0; i < matches.Length; i++)
        {
            string eventName = "create_match";
            Dictionary<string, object> eventDict = new Dictionary<string, object>();
            eventDict.Add("request_id", matches[i].fbRequestID);
            TrackEvent(eventName, eventDict);
        }
    }

    /// <summary>
    /// Each ad method below has the same shape: a fixed event name plus a single placement_id
    /// parameter. That one parameter is enough for the event to reach both Firebase and Facebook on
    /// Android.
    /// </summary>
    public static void TrackInterstitialAdDisplayed(string placementId)
    {
        string eventName = "interstitial_ad_displayed";
        Dictionary<string, object> eventDict = new Dictionary<string, object>();
        eventDict.Add("placement_id", placementId);
        TrackEvent(eventName, eventDict);
    }

    public static void TrackInterstitialAdTapped(string placementId)
    {
        string eventName = "interstitial_ad_tapped";
        Dictionary<string, object> eventDict = new Dictionary<string, object>();
        eventDict.Add("placement_id", placementId);
        TrackEvent(eventName, eventDict);
    }

    public static void TrackInterstitialAdFailed(string placementId)
    {
        string eventName = "interstitial_ad_failed";
        Dictionary<string, object> eventDict = new Dictionary<string, object>();
        eventDict.Add("placement_id", placementId);
        TrackEvent(eventName, eventDict);
    }

    public static void TrackInterstitialAdClosed(string placementId)
    {
        string eventName = "interstitial_ad_closed";
        Dictionary<string, object> eventDict = new Dictionary<string, object>();
        eventDict.Add("placement_id", placementId);
        TrackEvent(eventName, eventDict);
    }

    public static void TrackBannerAdDisplayed(string placementId)
    {
        string eventName = "banner_ad_displayed";
        Dictionary<string, object> eventDict = new Dictionary<string, object>();
        eventDict.Add("placement_id", placementId);
        TrackEvent(eventName, eventDict);
    }

    public static void TrackBannerAdTapped(string placementId)
    {
        string eventName = "banner_ad_tapped";
        Dictionary<string, object> eventDict = new Dictionary<string, object>();
        eventDict.Add("placement_id", placementId);
        TrackEvent(eventName, eventDict);
    }

    public static void TrackBannerAdFailed(string placementId)
    {
        string eventName = "banner_ad_failed";
        Dictionary<string, object> eventDict = new Dictionary<string, object>();
        eventDict.Add("placement_id", placementId);
        TrackEvent(eventName, eventDict);
    }

    #endregion

    public static void TrackQuestionAsked(string question)
    {
        string eventName = "question_asked";
        Dictionary<string, object> eventDict = new Dictionary<string, object>();
        // The question text itself becomes the parameter value.
        eventDict.Add("question", question);
        TrackEvent(eventName, eventDict);
    }

    public static void TrackPlayAgain()
    {
        string eventName = "play_again";
        // A null dictionary sends the event without parameters, to Firebase only.
        Dictionary<string, object> eventDict = null;
        TrackEvent(eventName, eventDict);
    }

    public static void UpdateUserFacebookID(string facebookID)
    {
        // The Facebook ID becomes the Firebase user ID; no Facebook call is made here.
        UpdateUserID(facebookID);
    }

    public static void TrackFacebookLoginStart()
    {
        string eventName = "facebook_login_start";
        Dictionary<string, object> eventDict = null;
        TrackEvent(eventName, eventDict);
    }

    public static void TrackFacebookLoginComplete()
    {
        string eventName = "facebook_login_complete";
        Dictionary<string, object> eventDict = null;
        TrackEvent(eventName, eventDict);
    }

    public static void TrackFacebookLoginCancelled()
    {
        string eventName = "facebook_login_cancelled";
        Dictionary<string, object> eventDict = null;
        TrackEvent(eventName, eventDict);
    }

    public static void TrackGuessFriendsLoginComplete()
    {
        string eventName = "guess_friends_login_complete";
        Dictionary<string, object> eventDict = null;
        TrackEvent(eventName, eventDict);
    }

    public static void TrackHomeHowToPlayButtonTapped()
    {
        string eventName = "home_how_to_play";
        Dictionary<string, object> eventDict = null;
        TrackEvent(eventName, eventDict);
    }

    /// <summary>
    /// Copies each key/value pair into a Firebase string Parameter, in dictionary enumeration
    /// order. Every value must be a string or null. Any other boxed type, such as an int, makes the
    /// cast throw InvalidCastException, and that aborts TrackEvent before either SDK is called.
    /// </summary>
    private static Firebase.Analytics.Parameter[] ObjDictToParameterArray(Dictionary<string, object> parmsDict)
    {
        List<Firebase.Analytics.Parameter> paramList = new List<Firebase.Analytics.Parameter>();
        foreach (KeyValuePair<string, object> kvp in parmsDict)
        {
            paramList.Add(new Firebase.Analytics.Parameter(kvp.Key, (string) kvp.Value));
        }
        return paramList.ToArray();
    }
}
