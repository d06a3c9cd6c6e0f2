/*
 * Runs the top bar: back, chat and share buttons, an unread-chat badge, and the opponent's name
 * and picture. Awake wires the buttons once; while enabled the bar listens for match entry and
 * incoming chats, which reset or raise the badge count. Screen states call the public setters to
 * show or hide parts of the bar, and full-screen views hide the whole bar. Sharing builds an
 * Android send intent from two stored preference strings.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TopBarController : MonoSingleton<TopBarController> {
  #region Declarations

  private static string logClass;

  /// <summary>
  /// The count behind the badge; the badge is blank at zero instead of showing "0".
  /// </summary>
  private int unreadChatCount;

  [SerializeField] private GameObject topBar;
  [SerializeField] private Button backButton;
  [SerializeField] private Image divider;
  [SerializeField] private Button chatButton;
  [SerializeField] private Text chatBadgeText;
  [SerializeField] private Image profilePic;
  [SerializeField] private Text centerText;
  [SerializeField] private Button shareButton;
  [SerializeField] private GameObject chatViewModal;

  /// <summary>
  /// Static, so listeners subscribe without an instance; it fires only when someone is subscribed.
  /// </summary>
  public static event UnityAction BackButtonClicked;

  protected TopBarController() {}

  #endregion

  #region LifeCycle

  private void Awake() {
    logClass = GetType().Name;
    // Starts blank until a match is entered.
    centerText.text = string.Empty;

    SetButtonListeners();
  }

  /// <summary>
  /// Subscribing here and unsubscribing in OnDisable keeps handlers from stacking up across enable
  /// cycles and stops a disabled bar from getting events.
  /// </summary>
  private void OnEnable() { RegisterEvents(); }

  private void OnDisable() { UnregisterEvents(); }

  private void RegisterEvents() {
    MatchStateMachine.MatchEntered += OnMatchEntered;
    FirebaseNotificationHandler.OpponentSentChat += OnOpponentSentChat;
  }

  private void UnregisterEvents() {
    MatchStateMachine.MatchEntered -= OnMatchEntered;
    FirebaseNotificationHandler.OpponentSentChat -= OnOpponentSentChat;
  }

  #endregion

  #region event callbacks

  /// <summary>
  /// A new match starts with a cleared badge, then shows the opponent's name and a picture URL
  /// built from their Facebook id.
  /// </summary>
  public void OnMatchEntered(GFNode.MatchNode match) {
    ResetUnreadChatCount();

    string opponentGFName = MatchStateMachine.GetOpponentGFName(match);
    SetCenterText(opponentGFName);

    string opponentFacebookId = MatchStateMachine.GetOpponentFBId(match);
    string simpleFacebookPictureUrl =
        GraphAPI.GetSimpleFacebookPictureUrl(opponentFacebookId);
    ImageLoader.Instance.StartLoadRemoteImageIntoImageView(profilePic,
                                                           simpleFacebookPictureUrl);
  }

  private void OnOpponentSentChat(long matchId, string msg) {
    // Only chats for the match now open raise the count; chats for other matches are ignored here.
    if (matchId.Equals(MatchStateMachine.Instance.Match.id)) {
      IncrementUnreadChatCount();
    }
  }

  #endregion

  #region helper methods

  /// <summary>
  /// Each button's listeners are cleared before adding, so calling this again does not double the
  /// handlers.
  /// </summary>
  private void SetButtonListeners() {
    shareButton.onClick.RemoveAllListeners();
    shareButton.onClick.AddListener(OnClickShare);

    backButton.onClick.RemoveAllListeners();
    backButton.onClick.AddListener(OnClickBackButton);

    chatButton.onClick.RemoveAllListeners();
    chatButton.onClick.AddListener(OnClickChatButton);
  }

  public void SetOpponentInfoActive(bool isActive) {
    divider.gameObject.SetActive(isActive);
    centerText.gameObject.SetActive(isActive);
    // Hides the picture's parent object, so the picture and its container go together.
    profilePic.transform.parent.gameObject.SetActive(isActive);
  }

  public void SetCenterText(string str) { centerText.text = str; }

  public void SetBackButtonActive(bool isActive) {
    backButton.gameObject.SetActive(isActive);
    // Turning off interactable as well keeps a hidden button from taking clicks.
    backButton.interactable = isActive;
  }

  public void SetShareButtonActive(bool isActive) {
    shareButton.gameObject.SetActive(isActive);
  }

  public void SetChatButtonActive(bool isActive) {
    chatButton.gameObject.SetActive(isActive);
  }

  private void OnClickBackButton() {
    if (BackButtonClicked != null) {
      BackButtonClicked();
    }
  }

  private void OnClickChatButton() {
    // The Animator's "Open" flag decides the toggle: closed opens the modal, open resets the badge
    // and closes it.
    bool isOpen = chatViewModal.GetComponent<Animator>().GetBool("Open");
    if (!isOpen) {
      ScreenController.Instance.OpenModal(chatViewModal);
    } else {
      ResetUnreadChatCount();
      ScreenController.Instance.CloseCurrentModal();
    }
  }

  private void OnClickShare() {
    // Off Android the button only logs, since the share path uses Android Java classes.
    if (!PlatformChecker.IsAndroidPlatform()) {
      Logger.Instance.Log(
          logClass, "Platform not Android. Not performing share action.");
      return;
    }

    DisplayShareOptions();
  }

  /// <summary>
  /// Builds a plain-text ACTION_SEND intent with the stored message as subject and the message, a
  /// newline and the URL as body; missing preferences give empty strings, e.g. only "\n" when both
  /// are absent.
  /// </summary>
  private void DisplayShareOptions() {
    AndroidJavaClass intentClass =
        new AndroidJavaClass("android.content.Intent");

    AndroidJavaObject intentObject =
        new AndroidJavaObject("android.content.Intent");

    intentObject.Call<AndroidJavaObject>(
        "setAction", intentClass.GetStatic<string>("ACTION_SEND"));

    intentObject.Call<AndroidJavaObject>("setType", "text/plain");

    string shareMessage = PlayerPrefs.GetString(
        GFConstants.Session.gf_sharemessage_key, string.Empty);

    string shareUrl =
        PlayerPrefs.GetString(GFConstants.Session.gf_shareurl_key, string.Empty);

    intentObject.Call<AndroidJavaObject>(
        "putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), shareMessage);

    intentObject.Call<AndroidJavaObject>(
        "putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"),
        shareMessage + "\n" + shareUrl);

    AndroidJavaClass unity =
        new AndroidJavaClass("com.unity3d.player.UnityPlayer");

    AndroidJavaObject currentActivity =
        unity.GetStatic<AndroidJavaObject>("currentActivity");

    // Wraps the intent in a system chooser titled "Share Via", so the user picks the target app.
    AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>(
        "createChooser", intentObject, "Share Via");

    currentActivity.Call("startActivity", chooser);

    // The Java object references are released only after startActivity has been called.
    chooser.Dispose();
    currentActivity.Dispose();
    unity.Dispose();
    intentObject.Dispose();
    intentClass.Dispose();
  }

  public void IncrementUnreadChatCount() {
    // Pre-increment, so the first chat shows "1".
    chatBadgeText.text =
        (++unreadChatCount).ToString();
  }

  public void ResetUnreadChatCount() {
    unreadChatCount = 0;
    chatBadgeText.text = string.Empty;
  }

  /// <summary>
  /// Full screen hides the whole bar object, not single buttons.
  /// </summary>
  public void FullScreenEnabled() { TopBarSetActive(false); }

  public void FullScreenDisabled() { TopBarSetActive(true); }

  public void TopBarSetActive(bool isShown) { topBar.SetActive(isShown); }

  #endregion
}
