/*
 * Draws a section header in the match list: SetData casts the row to a MatchData.MatchHeaderData
 * and hands its match type to SetHeaderMaterialAndText. That method picks one of four background
 * materials and the matching label for the invited, your-turn, their-turn and ended categories.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchHeaderCellView : MatchBaseCellView
{

    private static string _logClass;

    public Text headerText;
    public Image background;

    public Material yourTurnMaterial;
    public Material theirTurnMaterial;
    public Material invitedMaterial;
    public Material endedMaterial;

    private MatchData.MatchHeaderData _rowData;


    public override void SetData(MatchData data)
    {
        // Set on every SetData, so the log name exists before the switch below can need it.
        _logClass = GetType().Name;
        base.SetData(data);

        // The data must be a MatchHeaderData; any other type leaves _rowData null and the next
        // line throws.
        _rowData = data as MatchData.MatchHeaderData;

        SetHeaderMaterialAndText(_rowData._matchType);
    }

    public void SetHeaderMaterialAndText(string matchType)
    {
        // The case labels are constants, so the GFConstants category fields compared here are
        // const strings.
        switch (matchType)
        {
            case GFConstants.MatchCategories.invitedMatchType:
                background.material = invitedMaterial;
                headerText.text = GFConstants.MatchStateLabels.invitedMatchLabel;

                break;
            case GFConstants.MatchCategories.yourTurnMatchType:
                background.material = yourTurnMaterial;
                headerText.text = GFConstants.MatchStateLabels.yourTurnMatchLabel;

                break;
            case GFConstants.MatchCategories.theirTurnMatchType:
                background.material = theirTurnMaterial;
                headerText.text = GFConstants.MatchStateLabels.theirTurnMatchLabel;

                break;
            case GFConstants.MatchCategories.endedMatchType:
                background.material = endedMaterial;
                headerText.text = GFConstants.MatchStateLabels.endedMatchLabel;

                break;
            // An unknown type only logs, so a reused cell keeps the material and text it had
            // before.
            default:
                Logger.Instance.LogError(_logClass, "MatchHeaderCellView.SetHeaderColor# Invalid Match Type= " + matchType);
                break;
        }
    }
}
