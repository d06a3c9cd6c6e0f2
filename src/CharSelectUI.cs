/*
 * Loads the candidate list for a chosen match into the candidate-select view. ShowCandidateSelect
 * stores the match in MatchStateMachine and requests candidates for its id. The success callback
 * hands the JSON text to PopulateList. PopulateList clears the shown name, the list and the
 * scroller, shows the panel, turns each candidate into cell data and passes the list to
 * CandidateSelectViewController.
 */
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharSelectUI : MonoSingleton<CharSelectUI>
{
    [SerializeField]
    private Button sendButton;
    [SerializeField]
    private Text friendName;

    /// <summary>
    /// Start creates this list and ClearOldData calls Clear on it, so PopulateList depends on Start
    /// having run.
    /// </summary>
    private List<SecretFriendData> data;

    void Start()
    {
        data = new List<SecretFriendData>();
    }

    public void PopulateList(string result)
    {
        ClearOldData();

        //display
        MonoSingleton<ScreenStateMachine>.Instance.ShowCandidateSelectPanel();

        // One cell is added per entry in response.data, and the numeric id is stored as a string.
        GuessFriendsJsonResponse.FetchCandidatesInfo response = GuessFriendsJsonResponse.FetchCandidatesInfo.CreateFromJSON(result);
        foreach (var candidate in response.data)
        {
            data.Add(new SecretFriendData.SecretFriendCellData()
            {
                _id = candidate.id.ToString(),
                _imageUrl = candidate.imageURL,
                _friendName = candidate.name,
            });
        }

        // The same list object is passed on every call and is cleared at the start of the next
        // PopulateList.
        MonoSingleton<CandidateSelectViewController>.Instance.LoadData(data);
    }

    public void ShowCandidateSelect(GFNode.MatchNode match)
    {
        UnityEngine.Events.UnityAction<string> fetchCandidatesSuccess = (string result) =>
        { //populate candidate search window
            PopulateList(result);
        };

        MonoSingleton<MatchStateMachine>.Instance.Match = match;
        MonoSingleton<GuessFriendsAPI>.Instance.FetchPossibleCandidatesAPICall(match.id, fetchCandidatesSuccess);
    }

    public void SetFriendName(string name)
    {
        friendName.text = name;
    }

    private void ClearOldData()
    {
        friendName.text = string.Empty;
        data.Clear();
        MonoSingleton<CandidateSelectViewController>.Instance.ClearScroller();
    }
}
