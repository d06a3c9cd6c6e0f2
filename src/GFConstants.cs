/*
 * Collects the game's shared text, colours, sizes, keys and addresses in one static class, with
 * nested static classes grouping them by use: stored session keys, API error texts, match
 * categories and labels, ad and app identifiers, web addresses and gameboard hints. Nothing here
 * has behaviour. Callers read the fields directly, so changing a value changes every screen,
 * request or lookup that uses it without touching those callers.
 */
using UnityEngine;

/// <summary>
/// The fields are static readonly rather than const, so other assemblies read the current value at
/// run time instead of copying it in at compile time. MatchCategories and MatchEventTypes are const,
/// because switch cases need constants.
/// </summary>
public static class GFConstants {
	/// <summary>
	/// Each value is plain text, so a change in spelling or case changes the result of anything
	/// that compares against it or sends it.
	/// </summary>
	public static readonly string resignVal = "resign";
	public static readonly string rejectVal = "reject";
	public static readonly string deleteVal = "delete";
	public static readonly string notEndedVal = "notEnded";
	public static readonly string endedVal = "ended";
	public static readonly string rejectedVal = "rejected";
	public static readonly string resignedVal = "resigned";
	/// <summary>
	/// Paths have folder parts and no file extension, which is the form that Resources.Load in
	/// ImageLoader.StartLoadLocalResourceImageIntoImageView takes for a resource path.
	/// </summary>
	public static readonly string answerIconPath = "answer_256";
	public static readonly string questionIconPath = "WD_Icons/question_symbol";
	public static readonly string guessIconPath = "WD_Icons/exclamation";
	public static readonly string GuessFriendsIconPath = "whodat_profile_512";
	/// <summary>
	/// Because it is readonly rather than const, it cannot be used as a case label, an attribute
	/// argument or a default parameter value.
	/// </summary>
	public static readonly int maxCandidates = 20;
	/// <summary>
	/// eventTypeResign, eventTypeChat and eventTypeGuess hold the same text as resignVal,
	/// MatchEventTypes.chat and MatchEventTypes.guess, but as separate fields, so editing one
	/// leaves the others unchanged.
	/// </summary>
	public static readonly string eventTypeSilent = "silent";
	public static readonly string eventTypeInvite = "invite";
	public static readonly string eventTypeResign = "resign";
	public static readonly string eventTypeQuestion = "question";
	public static readonly string eventTypeAnswer = "answer";
	public static readonly string eventTypeChat = "chat";
	public static readonly string eventTypeGuess = "guess";
	public static readonly string defaultYesIconPath = "WD_Icons/askYes@3x";
	public static readonly string defaultNoIconPath = "WD_Icons/askNo@3x";
	public static readonly string tutorial1IconPath = "WD_Icons/Tutorial/landingGraphic@3x";
	public static readonly string tutorial2IconPath = "WD_Icons/Tutorial/chooseGraphic@3x";
	public static readonly string tutorial3IconPath = "WD_Icons/Tutorial/askGraphic@3x";
	public static readonly string tutorial4IconPath = "WD_Icons/Tutorial/guessGraphic@3x";
	public static readonly string cardBackIconPath = "WD_Icons/cardBack@3x";
	public static readonly string defaultCorrectIconPath = "WD_Icons/icCorrectguess@3x";
	public static readonly string defaultRedXIconPath = "WD_Icons/icIncorrectguess@3x";
	public static readonly string defaultGuessIconPath = "WD_Icons/guessPlaceholder@3x";
	public static readonly string challenge_message = "Wanna bet you can't guess who it is?";
	public static readonly string challenge_title = "Invite Friends!";
	public static readonly string inviteSuccessMessage = "Friend Invites Successfully Sent!";
	/// <summary>
	/// Color32 channels run from 0 to 255 and convert implicitly to Color, dividing each channel by
	/// 255. Here 203 becomes about 0.796 and 154 about 0.604, so the active dot is the lighter
	/// grey, and both are fully opaque.
	/// </summary>
	public static readonly Color loading_dot_active_color = new Color32(203, 202, 202, 255);
	public static readonly Color loading_dot_inactive_color = new Color32(154, 154, 154, 255);
	public static readonly string you_guessed_label = "You Guessed";
	public static readonly string they_guessed_label = "They Guessed";
	public static readonly string gcm_opponent_chose_candidate = "Opponent Chose Their Player!";
	public static readonly string gcm_opponent_responded = "Opponent Responded!";

	//Message and Title Constants
	public static readonly string final_guess_failed_title = "Oops";
	public static readonly string session_invalid_title = "Error";
	public static readonly string empty_question_title = "Oops";
	public static readonly string fb_dialog_request_failed_title = "Error";
	public static readonly string fb_signin_failed_title = "Error";
	public static readonly string config_fetch_failed_title = "Oops";
	public static readonly string old_version_detected_title = "Out of Date";
	public static readonly string generic_retry_failed_title = "Oops!";

	public static readonly string final_guess_failed_message = "An unknown error occurred";
	public static readonly string session_invalid_message = "Your session was no longer valid so you were signed out";
	public static readonly string empty_question_message = "The Field was blank";
	public static readonly string fb_dialog_request_failed_message = "There was a problem setting up the game invitation. Please try again.";
	public static readonly string fb_signin_failed_message = "There was a problem logging into Facebook";
	public static readonly string config_fetch_failed_message = "Something seems to have gone terribly wrong when starting up the app. Please try again later.";
	public static readonly string old_version_detected_message = "Your app is too old. You must upgrade to the latest version.";
	public static readonly string generic_retry_failed_message = "Oops!";

	/// <summary>
	/// Being a float, it can be compared with or divided into other layout sizes without a cast.
	/// </summary>
	public static readonly float min_cell_size = 120f;

	/// <summary>
	/// These are key names for stored session values. Renaming a key means values saved under the
	/// old name are no longer found by lookups that use the new one.
	/// </summary>
	public static class Session {
		public static readonly string gf_accesstoken_key = "guessfriends_accesstoken_key";
		public static readonly string gf_id_key = "guessfriends_id_key";
		public static readonly string gf_sharemessage_key = "guessfriends_sharemessage_key";
		public static readonly string gf_shareurl_key = "guessfriends_shareurl_key";
		public static readonly string gf_howtourl_key = "guessfriends_howtourl_key";
		public static readonly string gf_tutorials_key = "guessfriends_hasSeenTutorial_key";
		public static readonly string fb_user_name_key = "fb_user_name_key";
		public static readonly string fb_user_pic_url_key = "fb_user_pic_url";
	}

	/// <summary>
	/// The field names carry the HTTP status: exact codes 400, 401, 403, 404, 500 and 503,
	/// catch-all texts for other 4xx and 5xx codes, and errorUnknown for everything else. The
	/// choice between them is made by the caller.
	/// </summary>
	public static class GFAPIErrorMessages {
		public static readonly string error400 = "That request didn't make it through. Please try again.";
		public static readonly string error401 = "You may be logged in on another device. Please sign back in.";
		public static readonly string error403 = "An invalid move has been detected. Please refresh the match.";
		public static readonly string error404 = "We couldn't find what you were looking for. Please try again";
		public static readonly string error4XX = "We've detected an error. Please try again later.";
		public static readonly string error500 = "The server may be feeling under the weather. Please try again later.";
		public static readonly string error503 = "The server is likely having an issue. How embarassing. Please try again later.";
		public static readonly string error5XX = "We are having an issue right now. Please Try again later.";
		public static readonly string errorUnknown = "That's embarassing, we don't know what this error is. Please try again later.";
	}

	/// <summary>
	/// These are const so they can be switch case labels. MatchStateLabels and MatchCallToAction
	/// hold the display text for the same four states, in the same order.
	/// </summary>
	public static class MatchCategories {
		public const string invitedMatchType = "invited";
		public const string yourTurnMatchType = "yourTurn";
		public const string theirTurnMatchType = "theirTurn";
		public const string endedMatchType = "ended";
	}

	/// <summary>
	/// These are const for switch case labels, and share their text with eventTypeChat and
	/// eventTypeGuess above.
	/// </summary>
	public static class MatchEventTypes {
		public const string chat = "chat";
		public const string guess = "guess";
	}

	public static class MatchStateLabels {
		public static readonly string invitedMatchLabel = "Invited";
		public static readonly string yourTurnMatchLabel = "Your Turn";
		public static readonly string theirTurnMatchLabel = "Their Turn";
		public static readonly string endedMatchLabel = "Ended";
	}

	public static class MatchCallToAction {
		public static readonly string invited = "Friend Invited!";
		public static readonly string yourTurn = "Now it's your turn!";
		public static readonly string theirTurn = "Waiting on opponent...";
		public static readonly string ended = "Ended Match!";
	}

	/// <summary>
	/// Each placement has its own identifier, one for the in-game interstitial and one for the
	/// end-of-game banner.
	/// </summary>
	public static class AudienceNetworkAds {
		public static readonly string ingamequestion_interstitial_ad_placement_id = "YOUR_INTERSTITIAL_PLACEMENT_ID";
		public static readonly string endofgame_banner_ad_placement_id = "YOUR_BANNER_PLACEMENT_ID";
	}

	/// <summary>
	/// Dev and prod entries sit side by side, so switching environments means reading the other
	/// field rather than editing a value.
	/// </summary>
	public static class FacebookAppSettings {
		public static readonly string dev_facebook_app_id = "YOUR_DEV_FACEBOOK_APP_ID";
		public static readonly string prod_facebook_app_id = "YOUR_PROD_FACEBOOK_APP_ID";
	}

	/// <summary>
	/// The @ verbatim prefix changes nothing here, because none of these strings contain
	/// backslashes or quotes. The two config entries differ only in their dev or prod path,
	/// matching the split in FacebookAppSettings.
	/// </summary>
	public static class Urls {
		public static readonly string terms_and_conditions = @"http://www.gamesite.example/terms-and-conditions.html";
		public static readonly string privacy_policy = @"http://www.gamesite.example/privacy-policy.html";
		public static readonly string about = @"http://www.gamesite.example";
		public static readonly string dev_s3_config = @"https://storage.example/game-config-dev/config.json";
		public static readonly string prod_s3_config = @"https://storage.example/game-config/config.json";
		public static readonly string gf_api_default_base_url = @"http://api.gamesite.example";
	}

	/// <summary>
	/// These are hint texts for gameboard states in which asking a question is blocked.
	/// </summary>
	public static class GameboardInfo {
		public static readonly string opponent_candidate_not_chosen = "your opponent must select their player before you can ask a question";
		public static readonly string no_last_question = "your opponent must select their player before you can ask a question";
	}
}
