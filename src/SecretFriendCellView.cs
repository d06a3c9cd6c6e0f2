/*
 * Shows one selectable friend and lets the player pick that friend as their secret character.
 * SetData copies the id and name from the row data and starts loading the remote profile picture.
 * OnClick opens a Yes/Cancel prompt, and Yes runs ChooseCharacter. ChooseCharacter posts the
 * chosen id to the selection API. Its callback then fetches the match again and reports it to
 * MatchStateMachine.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Facebook.Unity;

public class SecretFriendCellView : SecretFriendBaseView
{
    public Image profilePic;
    public Sprite defaultSprite;
    /// <summary>
    /// Holds the friend id from the row data as text; ChooseCharacter parses it as a long.
    /// </summary>
    public string Id { get; set; }
    private string friendName;
    public Text friendInfo;

    private SecretFriendData.SecretFriendCellData _rowData;

    /// <summary>
    /// Static, so every cell instance shares one subscriber list; the null check in OnPointerDown
    /// skips the call when nothing is subscribed.
    /// </summary>
    public static event UnityAction PointerDown;

    public override void SetData(SecretFriendData data)
    {
        base.SetData(data);
        _rowData = data as SecretFriendData.SecretFriendCellData;
        Id = _rowData._id;
        friendName = _rowData._friendName;
        ImageLoader.Instance.StartLoadRemoteImageIntoImageView(profilePic, _rowData._imageUrl);
    }

    /// <summary>
    /// Puts back the placeholder sprite, for example before a new remote image loads.
    /// </summary>
    public void ClearImage()
    {
        profilePic.sprite = defaultSprite;
    }

    public void OnClick()
    {
        PromptPanelManager ppm = PromptPanelManager.Instance;

        ppm.BuildPromptModal(
            "Want to choose " + friendName +
                " as your character?",
            new string[] { "Yes", "Cancel" },
            ChooseCharacter, ppm.ClosePanel);
    }

    public void OnPointerDown()
    {
        if (PointerDown != null)
        {
            PointerDown();
        }
    }

    private void ChooseCharacter()
    {
        GFNode.MatchNode match = MatchStateMachine.Instance.Match;

        // If the signed-in Facebook user created the match, the id is sent as creatorCandidate;
        // anyone else sends it as challengerCandidate. long.Parse throws if Id is not numeric.
        if (match.creator.fbUserID == AccessToken.CurrentAccessToken.UserId)
        {
            GFNode.CreatorRequestNode creatorData = new GFNode.CreatorRequestNode();
            creatorData.creatorCandidate = long.Parse(Id);

            GuessFriendsAPI.Instance.SelectACandidateAPICall(match.id, JsonUtility.ToJson(creatorData), SelectACandidateCallback);
        }
        else
        {
            GFNode.ChallengerRequestNode challengerData = new GFNode.ChallengerRequestNode();
            challengerData.challengerCandidate = long.Parse(Id);

            GuessFriendsAPI.Instance.SelectACandidateAPICall(match.id, JsonUtility.ToJson(challengerData), SelectACandidateCallback);
        }
    }

    private void SelectACandidateCallback(string result)
    {
        // The selection response is not read. The match is fetched again, and MatchSelected gets
        // the id taken from the fetched JSON.
        UnityAction<string> selectACandidateMatchCallback =
            (string matchResults) =>
            {
                GFNode.MatchNode match = JsonUtility.FromJson<GFNode.MatchNode>(matchResults);
                MatchStateMachine.Instance.MatchSelected(match.id);
            };

        GuessFriendsAPI.Instance.FetchAMatchAPICall(MatchStateMachine.Instance.Match.id, selectACandidateMatchCallback);
    }
}
