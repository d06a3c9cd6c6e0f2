using System;
using System.Collections;
using UnityEngine;
using GFNode;
using UnityEngine.Events;

/// <summary>
/// Applies and uploads the face-down mask of the board tiles. Bit i of the upload matches the i-th
/// ToggleTile child under tilesParent.
/// </summary>
public class TilePositionState : MonoSingleton<TilePositionState> {

    static string logClass;
    /// <summary>
    /// The poll interval in seconds between uploads.
    /// </summary>
    [SerializeField] private float pollingInterval = 3f; //seconds
    [SerializeField] private Transform tilesParent;

    /// <summary>
    /// Holds the last mask sent; an unchanged mask is never sent again.
    /// </summary>
    private long priorUserMaskVal;
    /// <summary>
    /// Only one polling coroutine runs at a time.
    /// </summary>
    private bool isCoroutineRunning = false;
    private Coroutine pollingCoroutine = null;
    private MatchNode currentMatch;

    protected TilePositionState () {}

    private void Start()
	{
        logClass = GetType().Name; //Example: 'TilePositionState'
        RegisterEvents();
    }

    private void OnDestroy()
    {
        UnregisterEvents();
    }

    void RegisterEvents()
    {
        // Showing the game menu stops polling, after one last upload.
        ScreenController.GameMenuPanelShown += OnGameMenuPanelShown;
    }

    void UnregisterEvents()
    {
        ScreenController.GameMenuPanelShown -= OnGameMenuPanelShown;
    }

    /// <summary>
    /// Taps each tile whose bit is set in the mask, turning it face down. It only taps; it never
    /// resets a tile that is already down.
    /// </summary>
    public void SetTilesInitState(long boardMaskVal)
    {
        Logger.Instance.Log(logClass, "ParseTileLocationMaskVal# boardMaskVal: " + boardMaskVal);

        // Pads to the candidate count so the bit indexing lines up; e.g. 5 with 8 candidates gives
        // "00000101".
        string binString = ConvertValToBinaryString(boardMaskVal, GetCandidatesCount());
        Logger.Instance.Log(logClass, "ParseTileLocationMaskVal# binString: " + binString);

        // Round trip through a string back to an int so BitArray can read it; this limits the mask
        // to 32 bits.
        int intValue = System.Convert.ToInt32(binString, 2); // conversion to binary
        BitArray ba = new BitArray(new int[] { intValue });

        //We are reading each tile's state value from least to greatest count i.e. 10110001 -> 1 0 0 0 1 1 0 1
        int y = GetCandidatesCount() - 1; //7 - 0 i.e. based on our 8-candidate implementation.
        // Mutes the flip sound so loading a board does not play one sound per tile.
        MonoSingleton<AudioManager>.Instance.IsTileFlipSoundMute = true;
        // Index y counts down from count-1, so the first child reads the highest bit. This matches
        // the leftmost char from BitArrayToLong.
        foreach (Transform childTransform in tilesParent) //Each Tile.
        {
            if (childTransform.GetComponent<ToggleTile>() != null)
            {
                if (ba[y]) //If the bit at y is TRUE. Tile is Turned DOWN. Example: 10|1|10001
                    childTransform.GetComponent<ToggleTile>().RegularTileTap(); //Turn Tile DOWN
            }

            // y also drops for children with no ToggleTile, unlike CalculateBoardMaskVal, which
            // only counts tiles.
            y = y - 1;
        }
        MonoSingleton<AudioManager>.Instance.IsTileFlipSoundMute = false;
    }

    int GetCandidatesCount()
    {
        //Returns minValue between CandidatesList.Count and maxCandidateValue; none while another match is being selected.
        return MatchStateMachine.Instance.CandidatesList == null ? 0 : Math.Min(MatchStateMachine.Instance.CandidatesList.Count, GFConstants.maxCandidates); 
    }

    string ConvertValToBinaryString(long val, int strLength)
    {
        string binString = System.Convert.ToString(val, 2).PadLeft(strLength, '0');
        return binString;
    }

    public void UpdateMaskVal(bool showLoadingPanel)
    {
        // -1 means there are no candidates, and nothing is sent.
        long userMaskVal = CalculateBoardMaskVal();
        if (userMaskVal.Equals(-1))
            return;

        if (priorUserMaskVal.Equals(userMaskVal))
            return;

        Logger.Instance.Log(logClass, "SendTileLocationMaskVal# value of userMaskVal: " + userMaskVal);

        if (showLoadingPanel)
            LoadingSpinnerManager.Instance.ShowLoadingScreen("Updating Board State...");

        // The creator and the invitee each write their own board field on the server.
        if (MatchStateMachine.IsUserMatchCreator(currentMatch)) //If User is the creator of match.
        {
            CreatorBoardMaskRequestNode cbrNode = new CreatorBoardMaskRequestNode();
            cbrNode.creatorBoardMask = userMaskVal;

            GuessFriendsAPI.Instance.UpdateTilePositionAPICall(currentMatch.id, JsonUtility.ToJson(cbrNode));
        }
        else //The User is not the creator of this match. The User is the invitee.
        {
            ChallengerBoardMaskRequestNode cbrNode = new ChallengerBoardMaskRequestNode();
            cbrNode.challengerBoardMask = userMaskVal;

            GuessFriendsAPI.Instance.UpdateTilePositionAPICall(currentMatch.id, JsonUtility.ToJson(cbrNode));
        }

        // Recorded after the call is made, not after it succeeds.
        priorUserMaskVal = userMaskVal;
    }

    private long CalculateBoardMaskVal()
    {
        // based on the candidate list count rather than the tiles in the children
        int candidateCount = GetCandidatesCount();
        // If there are more ToggleTile children than candidateCount, indexing past the end throws.
        BitArray userBoardBitArray = new BitArray(candidateCount);
        if (candidateCount < 1)
            return -1;  

        int i = 0;
        foreach (Transform childTransform in tilesParent)
        {
            if (childTransform.GetComponent<ToggleTile>() != null)
            {
                // A set bit means face down.
                userBoardBitArray[i] = !childTransform.GetComponent<ToggleTile>().IsFaceUp;

                i++;
            }
        }

        // Tile 0 becomes the leftmost, most significant char; e.g. down,up,up gives "100" = 4.
        return BitArrayToLong(userBoardBitArray);
    }

    private static long BitArrayToLong(BitArray bits)
    {
        // A long holds 64 bits at most.
        if (bits.Length > 64)
        {
            throw new ArgumentException("Argument length shall be at most 64 bits.");
        }
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        for (int i = 0; i < bits.Count; i++)
        {
            char c = bits[i] ? '1' : '0';
            result.Append(c);
        }
        // An empty BitArray would make an empty string, but the count < 1 guard stops that case
        // first.
        return Convert.ToInt64(result.ToString(), 2);
    }

    private System.Collections.IEnumerator PollTileLocation()
    {
        Logger.Instance.Log(logClass, "Starting PollTileLocation coroutine");
        isCoroutineRunning = true;
        // Runs until StopCoroutine; each pass waits first, then sends, so the first send comes one
        // interval after the start.
        while (true) // while (true) creates an infinite loop so as long as the game is running it will send the user's tile position information at every polling interval
        {
            yield return new WaitForSeconds(pollingInterval); //This is a delay
            // False means polling never shows the loading spinner.
            UpdateMaskVal(false);
        }
    }

    public void StartPollingTileLocations(MatchNode match)
    {
        Logger.Instance.Log(logClass + "_StartPollingTileLocations", "triggered");

        // The match is updated even when polling is already running, so later sends use it.
        currentMatch = match;
        if (isCoroutineRunning)
            return;

        // Seeds from the user's own side of the board masks.
        priorUserMaskVal = MatchStateMachine.IsUserMatchCreator(currentMatch) ? currentMatch.creatorBoardMask : currentMatch.challengerBoardMask;

        pollingCoroutine = StartCoroutine(PollTileLocation());
    }

    public void StopPollingTileLocations()
    {
        if (pollingCoroutine != null && isCoroutineRunning)
        {
            Logger.Instance.Log(logClass, "StopPollingTileLocation# called. Polling tile location one last time...");
            // Flushes the last board state, with the spinner, before polling stops.
            UpdateMaskVal(true);
            StopCoroutine(pollingCoroutine);
            isCoroutineRunning = false;
        }
    }

    public void OnMatchEntered(MatchNode match)
    {
        // Sets the match before the start call, which sets it again.
        currentMatch = match;
        if (!isCoroutineRunning)
            StartPollingTileLocations(currentMatch);
    }

    public void OnGameMenuPanelShown()
    {
        if (isCoroutineRunning)
            StopPollingTileLocations();
    }
}
