/*
 * Fills one match row from a MatchData.MatchCellData: the friend's name, a call-to-action line for
 * the match state, and a remote profile picture. For invited matches the name comes back later
 * from a Graph API call, and the callback writes it only if the cell still shows the same match.
 * Clicks pass the match id, or the match itself, to the match state machine and a helper. The
 * static call-to-action lookup logs through a class name that Start sets.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class MatchCellView : MatchBaseCellView {
  #region Declarations

  /// <summary>
  /// Static, so one value is shared by every cell; it stays null until an instance runs Start.
  /// </summary>
  private static string logClass;

  [SerializeField] private Image profilePic;
  [SerializeField] private Sprite defaultSprite;
  [SerializeField] private Text friendName;
  [SerializeField] private Text matchInfo;
  [SerializeField] private GameObject subMatchItem;

  /// <summary>
  /// Kept so that OnClick and OnClickExtraAction act on the match this cell last showed.
  /// </summary>
  private MatchData.MatchCellData rowData;
  GFNode.MatchNode match;

  #endregion

  private void Start() { logClass = GetType().Name; }

  #region lifecycle methods

  public override void SetData(MatchData data) {
    base.SetData(data);

    // The data must be a MatchCellData; with any other type the cast gives null and the next line
    // throws.
    rowData = data as MatchData.MatchCellData;
    match = rowData._match;

    // Runs before the message and image are set; for invited matches the name may arrive after
    // this method returns.
    DetermineFriendName(match, rowData._friendName);

    matchInfo.text = DetermineMatchInfoMessage(match);
    ImageLoader.Instance.StartLoadRemoteImageIntoImageView(profilePic,
                                                           rowData._imageUrl);
  }

  public void ClearImage() { profilePic.sprite = defaultSprite; }

  public void OnClick() {
    MatchStateMachine.Instance.MatchSelected(rowData._match.id);
  }

  /// <summary>
  /// Resizes only the child item, not the cell itself.
  /// </summary>
  public void SetSizeSubview(Vector2 sizeDelta) {
    subMatchItem.GetComponent<RectTransform>().sizeDelta = sizeDelta;
  }

  private void DetermineFriendName(GFNode.MatchNode match, string name) {
    // Clears any name left from the match this reused cell showed before, so an old name is not
    // seen while the request is pending.
    SetFriendName(string.Empty);

    if (match.userState.Equals(GFConstants.MatchCategories.invitedMatchType)) {
      FacebookDelegate<IGraphResult> callback = delegate(IGraphResult result) {
        FBJSONResponse.BasicInvFriendsInfo basicInfo =
            FBJSONResponse.BasicInvFriendsInfo.CreateFromJSON(result.RawResult);
        // The cell may show another match by the time the name arrives.
        if (this.match.id.Equals(match.id)) {
          SetFriendName(basicInfo.data.name);
        }
      };

      // The request uses the recipient's Facebook id, not the name stored in the row data.
      GraphAPI.Instance.GetFBFriendName(match.fbRecipientID, callback);
    } else {
      // Matches that are not invites show the name already held in the row data.
      SetFriendName(name);
    }
  }

  private void SetFriendName(string name) { friendName.text = name; }

  /// <summary>
  /// Builds a fresh map of the four match categories to their call-to-action texts on each call,
  /// then looks up the state; e.g. the your-turn category gives MatchCallToAction.yourTurn, and an
  /// unknown state logs an error and returns "Error".
  /// </summary>
  public static string DetermineMatchInfoMessage(GFNode.MatchNode match) {
    string buttonInfoMessage;
    string matchState = match.userState;

    var callToActionSetter = new System.Collections.Generic.Dictionary<string,
                                                                       string>();
    callToActionSetter.Add(GFConstants.MatchCategories.invitedMatchType,
                           GFConstants.MatchCallToAction.invited);
    callToActionSetter.Add(GFConstants.MatchCategories.yourTurnMatchType,
                           GFConstants.MatchCallToAction.yourTurn);
    callToActionSetter.Add(GFConstants.MatchCategories.theirTurnMatchType,
                           GFConstants.MatchCallToAction.theirTurn);
    callToActionSetter.Add(GFConstants.MatchCategories.endedMatchType,
                           GFConstants.MatchCallToAction.ended);

    if (callToActionSetter.ContainsKey(matchState)) {
      buttonInfoMessage = callToActionSetter[matchState];
    } else {
      Logger.Instance.LogError(logClass, "Invalid matchState: " + matchState);
      buttonInfoMessage = "Error";
    }

    return buttonInfoMessage;
  }

  public void OnClickExtraAction() {
    MatchCellViewHelper.DetermineSecondaryAction(match);
  }

  #endregion
}
