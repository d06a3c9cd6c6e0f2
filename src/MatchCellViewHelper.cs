/*
 * Opens a confirmation prompt for a match's secondary action (forfeit, reject or delete) and sends
 * the matching API call when the player confirms. DetermineSecondaryAction stores the match in
 * MatchStateMachine before showing the prompt, because the confirm handlers read the match from
 * there and take no parameter. Confirming a reject or a resign both lead to ResignMatchAction.
 * Confirming a delete leads to DeleteMatchAction, which removes the match cell when the server's
 * status text reports success and otherwise refetches all matches.
 */
using System.Collections.Generic;
using GFNode;
using UnityEngine;
using UnityEngine.Events;

public class MatchCellViewHelper {
    private static string logClass = typeof(MatchCellViewHelper).Name;
    void Start()
    {
        logClass = GetType().Name;
    }

    public static void DetermineSecondaryAction(MatchNode match)
    {
        PromptPanelManager sPromptPanelManager = MonoSingleton<PromptPanelManager>.Instance;
        MonoSingleton<MatchStateMachine>.Instance.Match = match;

        UnityAction myNoAction = sPromptPanelManager.ClosePanel;
        UnityAction resignAction = () =>
        {
            sPromptPanelManager.BuildPromptModal(string.Format("Forfeit this match?"), null, ResignMatchAction, myNoAction);
        };
        UnityAction rejectAction = () =>
        {
            sPromptPanelManager.BuildPromptModal(string.Format("Reject this match invite?"), null, ResignMatchAction, myNoAction);
        };
        UnityAction deleteAction = () =>
        {
            sPromptPanelManager.BuildPromptModal(string.Format("Delete this match from history?"), null, DeleteMatchAction, myNoAction);
        };

        // The keys are the GFConstants option values. A userResignOption missing from this table
        // only logs an error, and no prompt opens.
        Dictionary<string, UnityAction> reactions = new Dictionary<string, UnityAction>()
        {
            {GFConstants.resignVal, resignAction},
            {GFConstants.rejectVal, rejectAction },
            {GFConstants.deleteVal, deleteAction }
        };

        if (reactions.ContainsKey(match.userResignOption))
        {
            reactions[match.userResignOption].Invoke();
        }
        else
        {
            MonoSingleton<Logger>.Instance.LogError(logClass, "Cannot determine userResignOption= " + match.userResignOption);
        }
    }

    static void ResignMatchAction()
    {
        MatchNode match = MonoSingleton<MatchStateMachine>.Instance.Match;
        MonoSingleton<GuessFriendsAPI>.Instance.ResignMatchAPICall(match.id, null);
    }

    static void DeleteMatchAction()
    {
        var match = MonoSingleton<MatchStateMachine>.Instance.Match;

        // The callback captures the local match, so it removes the cell for the match stored when
        // the delete was confirmed, even if MatchStateMachine.Match changes before the response
        // arrives.
        UnityAction<string> deleteResultAction = (string result) =>
        { // upon delete match success
            GuessFriendsJsonResponse.DeleteMatchInfo response = GuessFriendsJsonResponse.DeleteMatchInfo.CreateFromJSON(result);
            string status = response.status;
            // Success is judged by a substring of the status text, so any other wording takes the
            // refetch branch.
            if (status.Contains("deleted successfully"))
            {
                MonoSingleton<MatchViewController>.Instance.RemoveMatchCell(match.id);
            }
            else
            {
                MonoSingleton<GuessFriendsAPI>.Instance.FetchMatchesAPICall(null, null, null); //fetch all matches again. From refetched match info, will figure out what next actions are need
            }
        };

        MonoSingleton<GuessFriendsAPI>.Instance.DeleteMatchAPICall(match.id, deleteResultAction);
    }
}
