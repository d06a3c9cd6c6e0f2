using System.Collections.Generic;
using System.Linq;
using GFNode;
using UnityEngine;
using UnityEngine.Events;
using System;

public class MatchStateMachine : MonoSingleton<MatchStateMachine>
{
    #region Class Attributes

    //Logger
    static string logClass;

    //FSM
    private FiniteStateMachine<MatchStateMachine> FSM;

    private List<EventNode> matchEvents;

    public List<CandidateNode> CandidatesList;

    public GameStates State;

    public MatchNode Match { get; set; }

    public static bool LastAnswerSeen { get; set; }

    //Delegates
    public static event UnityAction<MatchNode> MatchEntered; //Currently used in multiple other controllers

    #endregion

    #region Monobehaviour Methods

    void Awake() 
    { 
        FSM = new FiniteStateMachine<MatchStateMachine>(); //Instantiate the Match FSM
        matchEvents = new List<EventNode>();
    }

    void Start() 
    {
        logClass = GetType().Name;
    }

    void OnEnable() => RegisterEvents();

    void OnDisable() => UnregisterEvents();

    void RegisterEvents() //Subscribes to events/delegates
    {
        FirebaseNotificationHandler.OpponentSentInvite += OnOpponentSentInvite;
        FirebaseNotificationHandler.OpponentChoseCandidate += OnOpponentChoseCandidate;
        FirebaseNotificationHandler.OpponentGuessed += OnOpponentFinalGuessed;
        FirebaseNotificationHandler.OpponentSentQuestion += OnOpponentSentQuestion;
        FirebaseNotificationHandler.OpponentResigned += OnOpponentResigned;
        FirebaseNotificationHandler.OpponentSentChat += OnOpponentSentChat;
        GuessFriendsAPI.UserSentAnswer += OnUserAnswered;
        GuessFriendsAPI.UserSentQuestion += OnUserAskedQuestion;
        GuessFriendsAPI.UserSentGuess += OnUserFinalGuessed;
        GuessFriendsAPI.UserChoseCandidate += OnUserChoseCandidate;
        GameboardViewController.UserGuessing += OnUserIsGuessing;
        GameboardViewController.UserCanceledGuessing += OnUserCanceledGuess;
        GameboardViewController.UserMadeFinalGuess += OnUserMadeFinalGuess;
        FinalGuessModalController.MatchFinishedClicked += OnMatchFinished;
        FinalGuessModalController.PlayAgainClicked += OnMatchFinished;
        ScreenController.GameMenuPanelShown += OnUserLeftMatch;
    }

    void UnregisterEvents() //Unsubscribes to events/delegates
    {
        FirebaseNotificationHandler.OpponentSentInvite -= OnOpponentSentInvite;
        FirebaseNotificationHandler.OpponentChoseCandidate -= OnOpponentChoseCandidate;
        FirebaseNotificationHandler.OpponentGuessed -= OnOpponentFinalGuessed;
        FirebaseNotificationHandler.OpponentSentQuestion -= OnOpponentSentQuestion;
        FirebaseNotificationHandler.OpponentResigned -= OnOpponentResigned;
        FirebaseNotificationHandler.OpponentSentChat -= OnOpponentSentChat;
        GuessFriendsAPI.UserSentAnswer -= OnUserAnswered;
        GuessFriendsAPI.UserSentQuestion -= OnUserAskedQuestion;
        GuessFriendsAPI.UserSentGuess -= OnUserFinalGuessed;
        GuessFriendsAPI.UserChoseCandidate -= OnUserChoseCandidate;
        GameboardViewController.UserGuessing -= OnUserIsGuessing;
        GameboardViewController.UserCanceledGuessing -= OnUserCanceledGuess;
        GameboardViewController.UserMadeFinalGuess -= OnUserMadeFinalGuess;
        FinalGuessModalController.MatchFinishedClicked -= OnMatchFinished;
        FinalGuessModalController.PlayAgainClicked -= OnMatchFinished;
        ScreenController.GameMenuPanelShown -= OnUserLeftMatch;
    }

    #endregion

    #region Match Selection/Refresh

    /// <summary> //On Match Info Button,  for already existing matches the are in progress
    /// MatchStateMachine Entry Point 1: Entered when the user selects a match for gameplay.
    /// Load the Json data from that contains match info from a specified match. 
    /// </summary>
    /// <param name=" matchId "> Reference to the firebase match</param>
    public void MatchSelected(long matchId)
    {
        // Cleared first so nothing reads the previous match's candidates while the new match
        // loads; code that uses it must allow for null until FetchCandidates completes.
        CandidatesList = null;
        UnityAction RefreshSuccessful = () =>
        {                            
            // The FSM is configured again on every selection, so a match picked from a
            // notification starts over from GameInit instead of carrying the old match's state.
            FSM.Configure(this, GameInit.Instance);  //Jump immediately to the parent state, which handles all children states

            // Match has already been replaced by the refreshed data at this point, because
            // RefreshMatch assigns it before calling back.
            if (IsMatchOver(Match))                                                 //checks to see if the match is over
                OnEndedMatchEntered();                                              //sends user to child state ended match
            else                                                                    //of not match in progress
                OnMatchEntered();                                                   //sends user to child state not ended match
        };

        RefreshMatch(matchId, RefreshSuccessful);
    }

    /// <summary>
    /// Refreshes the match info by refetch the match and resetting current match with updated info.
    /// </summary>
    /// <param name="matchId">Match identifier.</param>
    /// <param name="OnMatchRefreshed">Get reference to the firebase match.</param>
    void RefreshMatch(long matchId, UnityAction OnMatchRefreshed)
    {
        UnityAction <string> FetchMatchSuccess = (string result) =>
        {
            GuessFriendsJsonResponse.FetchAMatchInfo jsonResponse = GuessFriendsJsonResponse.FetchAMatchInfo.CreateFromJSON(result);
            // Match is replaced as a whole on every refresh, so any caller holding the old node
            // keeps stale data.
            Match = ResponseToNodeAdapter.MatchResponseToGFMatchNode(jsonResponse);
            // The callback runs only on a successful fetch; on failure no state change happens and
            // the FSM keeps its current state.
            OnMatchRefreshed?.Invoke();
        };

        GuessFriendsAPI.Instance.FetchAMatchAPICall(matchId, FetchMatchSuccess);
    }

    void OnUserLeftMatch()
    {
        // Once cleared, handlers that read Match.id may see the default node until another match
        // is selected.
        Match = default(MatchNode);
    }

    #endregion

    #region Enter General Match State Methods

    protected virtual void OnEndedMatchEntered()
    {
        Logger.Instance.Log(logClass + "_OnEndedMatchEntered", " triggered");

        FSMState<MatchStateMachine> determinedState = EndedMatchInitialState(Match);

        // Only the Ended state loads candidates before switching, since that state needs
        // CandidatesList to show the final guess; the other end states switch at once.
        if (determinedState.Equals(Ended.Instance))
        {
            FetchCandidates(this, () => 
            {
                ChangeState(determinedState);
            });
        }
        else
        {    
            ChangeState(determinedState);
        }
    }

    public void NotPlayableMatchSetup() => LastAnswerSeen = false;

    public void PlayableMatchSetup()
    {
        LastAnswerSeen = false;

        ScreenStateMachine.Instance.ShowGameboardPanel();

        // The order matters: the board views are set before the tiles are laid out, and the saved
        // tile positions load last so they apply to tiles that already exist.
        UnityAction OnMatchEventsFetched = () =>
        {
            GameboardViewController.Instance.OnMatchEntered(Match);         //set all views for match based on match state
            FinalRevealManager.Instance.OnMatchEntered(Match);              //set the opponents candidate reveal
            TopBarController.Instance.OnMatchEntered(Match);                //handles the top bar
            TutorialOverlayManager.Instance.TutorialViewCheck();            //Shows the tutorial if applicable
            SetupTilesOnGameboard(this);                                    //Selects which tiles is the matches tiles
            TilePositionState.Instance.OnMatchEntered(Match);               //Loads saved tile positions//handle the candidate tiles on the board
        };

        // Candidates are fetched before events, so CandidatesList is filled before
        // SetupTilesOnGameboard reads it. For an ended match the board views are not set up at
        // all.
        FetchCandidates(this, () =>
        {
            //Fetch match events only if match is not ended
            if (!IsMatchOver(Match))
                GetMatchEvents(Match, OnMatchEventsFetched);
        });
    }

    protected virtual void OnMatchEntered()                                 //Timing: match entered for all state
    {
        Logger.Instance.Log(logClass + "_OnMatchEntered", "State= " + State);

        // An invited match skips the flag table, because its candidates and questions do not yet
        // describe a playable game.
        if (IsInvitedTypeMatch(Match))
            ChangeState(InvitePending.Instance);                            //Both setup
        else
            ChangeState(NotEndedMatchInitialState(Match));                  //Both setup

        // Listeners are raised right after the state change is requested, whether or not that
        // state's setup is still waiting on network calls.
        MatchEntered?.Invoke(Match);
}

    void GetMatchEvents(MatchNode match, UnityAction OnComplete)
    {
        // Cleared before the fetch so events from a previously open match are not shown while the
        // new list loads.
        matchEvents.Clear();

        UnityAction<string> FetchMatchEvents = (string result) =>
        {
            GuessFriendsJsonResponse.FetchMatchEventsInfo jsonResponse = GuessFriendsJsonResponse.FetchMatchEventsInfo.CreateFromJSON(result);
            matchEvents = jsonResponse.data.ToList();
            EventViewController.Instance.BuildEventCells(matchEvents);
            OnComplete?.Invoke();
        };

        // The match id comes from the field Match, not from the parameter, so callers must have
        // set Match to the same match.
        GuessFriendsAPI.Instance.FetchMatchEventsAPICall(Match.id, null, null, FetchMatchEvents);
    }

    public void FetchCandidates(MatchStateMachine m, UnityAction OnComplete)
    {
        UnityAction<string> FetchCandidates = (string result) =>
        {
            GuessFriendsJsonResponse.FetchCandidatesInfo jsonResponse = GuessFriendsJsonResponse.FetchCandidatesInfo.CreateFromJSON(result);
            // The list is written onto the machine passed in, and OnComplete runs only after it is
            // filled.
            m.CandidatesList = jsonResponse.data.ToList();           //all candidates for this specific match
            OnComplete?.Invoke();
        };
        
        GuessFriendsAPI.Instance.FetchCandidatesAPICall(m.Match.id, FetchCandidates);
    }

    /// <summary>
    /// Load all candidates from the candidates list. Associate Candidate sprite with candidate.
    /// </summary>
    public void SetupTilesOnGameboard(MatchStateMachine m) //used in PlayableMatchSetup
    {
        // When the user's board mask is 0, all tiles are laid out face up.
        TilesViewController.Instance.StartSetupBoardTiles(m.CandidatesList, AllTilesFaceupCheck(m));
    }
    #endregion

    #region State Machine Actions

    /// <summary>
    /// Handles the Execution of the FSM update loop.
    /// </summary>
    public void StateExecute() => FSM.Update();

    /// <summary>
    /// Handles the changing of one state to another.
    /// </summary>
    /// <param name="e">Instance of the FSM state</param>
    public void ChangeState(FSMState<MatchStateMachine> e) => FSM.ChangeState(e);

    /// <summary>
    /// Gets the FSM's previous state.
    /// </summary>
    /// <returns>The previous state.</returns>
    public FSMState<MatchStateMachine> GetPreviousState() => FSM.GetPreviousState();

    /// <summary>
    /// Changes the current state name.
    /// </summary>
    /// <param name="s">S.</param>
    public void ChangeCurrentStateName(GameStates s) => State = s;

    /// <param name="match">Match.</param>
    public FSMState<MatchStateMachine> EndedMatchInitialState(MatchNode match)
    {
        // Keys must match what BoolArrayToHex returns for the three end flags below. At most one
        // end flag can be true, because endState is compared against a single value each time.
        Dictionary<string, FSMState<MatchStateMachine>> states = new Dictionary<string, FSMState<MatchStateMachine>>()
        {
            {"0x01", Ended.Instance},
            {"0x02", Resigned.Instance},
            {"0x04", Rejected.Instance}
        };

        bool gameEnded = IsMatchEndedState(match);
        bool gameResigned = IsMatchResignedState(match);
        bool gameRejected = IsMatchRejectedState(match);

        Logger.Instance.Log(logClass, string.Format("gameEnded= {0}, gameResigned= {1}, gameRejected= {2}", gameEnded, gameResigned, gameRejected));

        // The order ended, resigned, rejected sets which key each flag produces, so it must stay
        // in step with the table above.
        bool[] hexState = { gameEnded, gameResigned, gameRejected };
        String endedHexState = BinaryHexConverter.BoolArrayToHex(hexState);

        Logger.Instance.Log(logClass, "endedHexState= " + endedHexState);

        // Used when no end flag matched, for example an endState that is over but equal to none of
        // the ended, resigned or rejected values.
        FSMState<MatchStateMachine> state = Resigned.Instance;      //Default state

        bool isEndedState = states.ContainsKey(endedHexState);

        if (isEndedState)
            state = states[endedHexState];

        return state;
    }

    /// <param name="match">Needs to pass current match.</param>
    public FSMState<MatchStateMachine> NotEndedMatchInitialState(MatchNode match)
    {
        // Keys must match exactly what BinaryHexConverter.BoolArrayToHex returns for the flag
        // array below, including the "0x" prefix and letter case; any combination not listed here
        // falls back to GameInit.
        Dictionary<string, FSMState<MatchStateMachine>> states = new Dictionary<string, FSMState<MatchStateMachine>>()
        {
            {"0x00", NoCandidatesChosen.Instance},
            {"0x20", OnlyUserCandidateChosen.Instance},
            {"0x10", OnlyEnemyCandidateChosen.Instance},
            {"0x30", MatchStarted.Instance},
            {"0x32", FirstQuestionPending.Instance},
            {"0x33", QuestionPending.Instance},
            {"0x36", WaitingOnUser.Instance},
            {"0x38", WaitingForOpponent.Instance},
            {"0x39", AnswerPending.Instance},
            {"0x3C", WaitingForOpponent.Instance}
        };

        bool userChoseCandidate = HasUserChosenCandidate(match);
        bool enemyChoseCandidate = HasEnemyChosenCandidate(match);
        bool receivedUserQ = DidUserSend1stMostRecentQuestion(match);
        bool receivedUserA = DidUserSendLastAnswer(match);
        bool receivedOpponentQ = DidOpponentSend1stMostRecentQuestion(match);
        bool receivedOpponentA = DidOpponentSendLastAnswer(match);

        // The order of this array decides which flag lands in which digit of the key, so
        // reordering it or adding a flag changes every key in the table above and needs the table
        // rebuilt to match.
        bool[] hexState = { receivedOpponentA, receivedOpponentQ, receivedUserA, receivedUserQ, enemyChoseCandidate, userChoseCandidate };
        String matchHexState = BinaryHexConverter.BoolArrayToHex(hexState);

        Logger.Instance.Log(logClass, "CurrentMatch.MatchInitialState# hexState= " + matchHexState);

        // Any flag combination with no entry in the table lands here, so an unexpected server
        // state leaves the match in the parent state rather than a child.
        FSMState<MatchStateMachine> state = GameInit.Instance;     //Default state

        bool notEndedMatchState = states.ContainsKey(matchHexState);

        if (notEndedMatchState)
            state = states[matchHexState];

        return state;

    }

    #endregion

    #region Match Event Handlers 

    void OnMatchFinished() => ChangeState(GameInit.Instance);

    /// <summary>Send immediately after final guessed</summary>
    void OnUserMadeFinalGuess()
    {
        UnityAction finalGuessSuccess = () =>
        {
            ChangeState(Ended.Instance);
        };

        // The match is fetched again before switching, so Ended reads the winner and the last
        // guess from server data.
        RefreshMatch(Match.id, finalGuessSuccess);
    }

    void OnUserSelectedCandidate()
    {
        UnityAction userChoseCandidateSuccess = () =>
        {
            if (IsMatchPlayable(Match))
            {
                ChangeState(MatchStarted.Instance);
            }
            else
            {
                ChangeState(OnlyUserCandidateChosen.Instance);
            }
        };
        
        RefreshMatch(Match.id, userChoseCandidateSuccess);
    }

    void OnUserChoseCandidate(long matchId)
    {
        Logger.Instance.Log(logClass, "OnUserChoseCandidate# triggered");

        // Events for a match other than the open one are ignored here, because the user's own
        // actions only concern the open match.
        if (matchId.Equals(Match.id))
        {
            //Example user receives a notification that the other player has identified their candidate(clicked from gem list)
            UnityAction userChoseCandidateSuccess = () =>
            {
                // Playable means both candidates are set, so the game starts; otherwise only the
                // user's side is done and the opponent is still choosing.
                if (IsMatchPlayable(Match))
                {
                    ChangeState(MatchStarted.Instance);
                }
                else
                {
                    ChangeState(OnlyUserCandidateChosen.Instance);
                }
            };

            RefreshMatch(matchId, userChoseCandidateSuccess);
        }
    }

    void OnOpponentChoseCandidate(long matchId, string msg)
    {

        Logger.Instance.Log(logClass, "OnEnemyChoseCandidate# triggered");

        // Same match: refresh and move on. Different match: prompt the user instead of changing
        // the open game.
        if (matchId.Equals(Match.id))
        {
            //Example user clicked from gem list, and meanwhile the other player has identified their candidate
            UnityAction opponentChoseCandidateSuccess = () =>
            {
                if (IsMatchPlayable(Match))
                {
                    ChangeState(MatchStarted.Instance);
                }
                else
                { 
                    ChangeState(OnlyEnemyCandidateChosen.Instance);
                }
            };
            
            RefreshMatch(matchId, opponentChoseCandidateSuccess);
        }
        else //Other match in game
        {
            //Example another match notification that the other player has identified their candidate
            UnityAction NotificationRefreshSuccess = () =>
            {
                // Accepting the prompt reloads the whole machine for the other match through the
                // same entry point as a manual selection.
                MatchSelected(matchId);
            };

            UnityAction NoNotificationRedirectClicked = () => PromptPanelManager.Instance.ClosePanel();

            // Three button labels are passed; the empty third label goes with the unused third
            // button.
            string[] buttonTextValues = { "Go!", "Dismiss", string.Empty };

            PromptPanelManager.Instance.BuildPromptModal(GFConstants.gcm_opponent_chose_candidate
                                                        , buttonTextValues
                                                        , NotificationRefreshSuccess
                                                        , NoNotificationRedirectClicked);
        }
    }

    /// <summary>
    /// Not-Active Match 
    /// Triggers and redirects if the game is currently not active
    /// </summary>
    /// <param name="matchId">Pass in the match id.</param>
    void OnOpponentSentInvite(long matchId, string msg)
    {
        //Opponent sent an invite to invited User. This clicked from notif, and pop GameMenu and load new game
        UnityAction NotificationRedirectClicked = () =>
        {
            // The match is fetched once here to read its id, and MatchSelected then fetches it a
            // second time.
            UnityAction<string> RefreshForNewMatch = (string result) =>
            {
                GuessFriendsJsonResponse.FetchAMatchInfo jsonResponse = GuessFriendsJsonResponse.FetchAMatchInfo.CreateFromJSON(result);
                MatchNode match = ResponseToNodeAdapter.MatchResponseToGFMatchNode(jsonResponse);
                MatchSelected(match.id);
            };

            GuessFriendsAPI.Instance.FetchAMatchAPICall(matchId, RefreshForNewMatch);
        };

        UnityAction NoNotificationRedirectClicked = PromptPanelManager.Instance.ClosePanel;

        string[] buttonTextValues = { "Join Game!", "Ignore", string.Empty };

        PromptPanelManager.Instance.BuildPromptModal(msg
                                                    , buttonTextValues
                                                    , NotificationRedirectClicked
                                                    , NoNotificationRedirectClicked);
    }

    /// <summary>if the user approves of the question</summary>
    public void OnUserAskedQuestion(EventNode @event) //User sent a question -> Send opponent notification question is being asked
    {
        // Questions about other matches are ignored here.
        if (@event.match.Equals(Match.id))
        {
            UnityAction userSentAQuestionSuccess = () =>
            {
                // After asking, the user waits for the opponent to answer and cannot ask again
                // right away.
                ChangeState(WaitingForOpponent.Instance);                           //User can't ask another question right away
            };

            RefreshMatch(Match.id, userSentAQuestionSuccess);
        }
    }
    /// <summary> Gameplay Event 2: User sends an answer to a question</summary>
    public void OnUserAnswered(EventNode @event) //User sent  an answer -> Send opponent notification question answered by user
    {
        if (@event.match.Equals(Match.id))
        {
            UnityAction userSentAnswerSuccess = () =>
            {
                // Only these two states lead to a transition; answering from any other state
                // refreshes the match but leaves the state as it is.
                if (State.Equals(GameStates.FirstQuestionPending))
                {
                    ChangeState(WaitingOnUserFirstTurn.Instance);                   //Player hasnt taken a turn, and has question from opponent
                }
                else if (State.Equals(GameStates.QuestionPending))
                {
                    ChangeState(WaitingOnUser.Instance);
                }
            };

            RefreshMatch(Match.id, userSentAnswerSuccess);
        }
    }

    /// <summary>
    ///  NotEnded Game
    ///  OnOpponentSentQuestion entry point
    ///  Triggered when the other user sends an event
    /// </summary>
    /// <param name="matchId">Pass in the match id.</param>
    public void OnOpponentSentQuestion(long matchId, string msg) //The other opponent sends a question, to which we are notified
    {
        if (matchId.Equals(Match.id))
        {
            UnityAction questionRefreshSuccess = () =>
            {
                // MatchStarted means no question has been exchanged yet, so this is the opponent's
                // first question.
                if (State.Equals(GameStates.MatchStarted)) 
                {
                    ChangeState(FirstQuestionPending.Instance);                                 //you havent' asked a question yet so I need to answer
                }
                else 
                {
                    ChangeState(QuestionPending.Instance);                                      //thought I was waiting on user, but the other asked a second question
                }
            };

            RefreshMatch(Match.id, questionRefreshSuccess);
        }
        else // Other Match in Progress
        {
            //Trigger notification for a different match id. This clicked from notif, and pop GameMenu and load new game
            UnityAction NotificationRefreshSuccess = () =>
            {
                MatchSelected(matchId);
            };

            UnityAction NoNotificationRedirectClicked = () => { PromptPanelManager.Instance.ClosePanel(); };

            string[] buttonTextValues = { "Go!", "Dismiss", string.Empty };

            PromptPanelManager.Instance.BuildPromptModal(msg
                                                        , buttonTextValues
                                                        , NotificationRefreshSuccess
                                                        , NoNotificationRedirectClicked);
        }
    }

    public void OnUserFinalGuessed(EventNode @event)   //After the user guesses, we have an additional event. This will add it to match events
    {
        // The guess event is added to the local list, which GetMatchEvents clears on its next
        // fetch.
        matchEvents.Add(@event);

        UnityAction userFinalGuessSuccess = () =>
        {
            ChangeState(Ended.Instance); //will change the state which will trigger if they user won or not along with other send2Opponent alerts
        };

        RefreshMatch(Match.id, userFinalGuessSuccess);
    }

    /// <summary>
    /// The notification does not say who won; the refreshed match supplies the winner that Ended
    /// reads.
    /// </summary>
    public void OnOpponentFinalGuessed(long matchId, string msg) //We reecieve the game ended, but we do not know win/loss
    {
        if (matchId.Equals(Match.id))  //We are current in the match
        {
            UnityAction opponentFinalGuessSuccess = () =>
            {
                ChangeState(Ended.Instance);
            };

            RefreshMatch(Match.id, opponentFinalGuessSuccess);
        }
        else // Other Matchs in Progress, 
        {
            UnityAction NotificationRefreshSuccess = () =>
            {
                MatchSelected(matchId);
            };

            UnityAction NoNotificationRedirectClicked = () => { PromptPanelManager.Instance.ClosePanel(); };

            string[] buttonTextValues = { "See The Results!", "Dismiss", string.Empty };

            PromptPanelManager.Instance.BuildPromptModal(msg
                                                        , buttonTextValues
                                                        , NotificationRefreshSuccess
                                                        , NoNotificationRedirectClicked);
        }
    }

    public void OnOpponentResigned(long matchId, string msg)  //Other user resigned and triggers
    {
        if (matchId.Equals(Match.id))
        {
            UnityAction opponentResignedSuccess = () =>
            {
                ChangeState(EndedMatchInitialState(Match));
            };

            RefreshMatch(Match.id, opponentResignedSuccess);

        }
        else // Other Matchs in Progress,
        {
            UnityAction NoNotificationRedirectClicked = PromptPanelManager.Instance.ClosePanel;
            
            // Only one button is given, and both its action and the dismiss action close the
            // panel.
            string[] buttonTextValues = { "Ok!", string.Empty, string.Empty };

            PromptPanelManager.Instance.BuildPromptModal(msg
                                                        , buttonTextValues
                                                        , NoNotificationRedirectClicked
                                                        , null);
        }
    }

    /// <summary>
    /// A chat for the open match is not handled here; only chats for other matches raise a prompt.
    /// </summary>
    public void OnOpponentSentChat(long matchId, string msg)
    {
        if (!matchId.Equals(Match.id)) // Other Matchs in Session are active 
        {
            UnityAction notificationForChatSuccess = () =>
            {
                UnityAction<string> RefreshMatchToChat = (string result) =>
                {
                    GuessFriendsJsonResponse.FetchAMatchInfo jsonResponse = GuessFriendsJsonResponse.FetchAMatchInfo.CreateFromJSON(result);
                    // The id read from the response is used rather than matchId, so the reload
                    // follows what the server returned.
                    MatchSelected(jsonResponse.id);
                };

                GuessFriendsAPI.Instance.FetchAMatchAPICall(matchId, RefreshMatchToChat);
            };

            UnityAction NoNotificationRedirectClicked = PromptPanelManager.Instance.ClosePanel;

            string[] buttonTextValues = { "Reply!", "Ignore", string.Empty };

            PromptPanelManager.Instance.BuildPromptModal(msg
                                                            , buttonTextValues
                                                            , notificationForChatSuccess
                                                            , NoNotificationRedirectClicked);
        }
    }

    #endregion

    #region
    public void OnUserIsGuessing() => ChangeState(Guessing.Instance);

    public void OnUserCanceledGuess() => ChangeState(WaitingOnUser.Instance);

    #endregion

    #region Static Methods

    #region Match Model Methods
    /// <summary>
    /// Determines if user is the match creator.
    /// </summary>
    /// <returns> True if the user created the match, false otherwise.</returns>
    /// <param name="match">Match.</param>
    public static bool IsUserMatchCreator(MatchNode match) => match.creator.id.Equals(long.Parse(PlayerPrefs.GetString(GFConstants.Session.gf_id_key, string.Empty)));

    /// <summary>
    /// Determines if match is playable.
    /// </summary>
    /// <returns>True if both opponents have selected a challenger, false otherwise.</returns>
    /// <param name="match">Match.</param>
    public static bool IsMatchPlayable(MatchNode match) => match.creatorCandidate.id != 0 && match.challengerCandidate.id != 0;

    /// <summary>
    /// Determines if match is over.
    /// </summary>
    /// <returns>True if match is over.</returns>
    /// <param name="match">Match.</param>
    public static bool IsMatchOver(MatchNode match) => !match.endState.Equals(GFConstants.notEndedVal);

    public static bool IsMatchEndedState(MatchNode match) => match.endState.Equals(GFConstants.endedVal);
    public static bool IsMatchResignedState(MatchNode match) => match.endState.Equals(GFConstants.resignedVal);
    public static bool IsMatchRejectedState(MatchNode match) => match.endState.Equals(GFConstants.rejectedVal);

    /// <summary>
    /// Determines if user has chosen candidate
    /// </summary>
    /// <returns><c>true</c> New invite partially chosen <c>false</c> New invite not candidate chosen.</returns>
    public static bool HasUserChosenCandidate(MatchNode match) => IsUserMatchCreator(match) ? match.creatorCandidate.id != 0 : match.challengerCandidate.id != 0;

    /// <summary>
    /// Has Opponet Chosen a Candidate
    /// </summary>
    /// <returns><c>true</c>, if other candidate chosen <c>false</c>.</returns>
    public static bool HasEnemyChosenCandidate(MatchNode match) => IsUserMatchCreator(match) ? match.challengerCandidate.id != 0 : match.creatorCandidate.id != 0;

    /// <summary>
    /// Gets the user candidate's identifier.
    /// </summary>
    /// <returns>The user candidate identifier.</returns>
    /// <param name="match">Match.</param>
    public static long GetUserCandidateID(MatchNode match) => IsUserMatchCreator(match) ? match.creatorCandidate.id : match.challengerCandidate.id;

    /// <summary>
    /// Gets the user candidate's name.
    /// </summary>
    /// <returns>The user candidate name.</returns>
    /// <param name="match">The current match.</param>
    public static string GetUserCandidateName(MatchNode match) => IsUserMatchCreator(match) ? match.creatorCandidate.name : match.challengerCandidate.name;

    /// <summary>
    /// Gets the user candidate's fb profile pic url.
    /// </summary>
    /// <returns>The user's fb profile pic.</returns>
    /// <param name="match">The current match.</param>
    public static string GetUserCandidateFBPicUrl(MatchNode match) => IsUserMatchCreator(match) ? match.creatorCandidate.imageURL : match.challengerCandidate.imageURL;

    /// <summary>
    /// Used in SetupTilesOnGameboard
    /// </summary>
    /// <returns>The faceup check.</returns>
    public static bool AllTilesFaceupCheck(MatchStateMachine m) => GetUserBoardMask(m.Match).Equals(0);

    /// <summary>
    /// Gets the user mask to retrieve 0 to 15 tiles
    /// </summary>
    /// <returns>The user board mask.</returns>
    /// <param name="match">Match.</param>
    public static long GetUserBoardMask(MatchNode match) => IsUserMatchCreator(match) ? match.creatorBoardMask : match.challengerBoardMask;

    /// <summary>
    /// Determines if get opponent gfid the specified match.
    /// </summary>
    /// <returns>The opponent gfid.</returns>
    /// <param name="match">Match.</param>
    public static long GetOpponentGFId(MatchNode match) => IsUserMatchCreator(match) ? match.challenger.id : match.creator.id;

    /// <summary>
    /// Gets the opponent name.
    /// </summary>
    /// <returns>The opponent name.</returns>
    /// <param name="match">Match.</param>
    public static string GetOpponentGFName(MatchNode match) => IsUserMatchCreator(match) ? match.challenger.name : match.creator.name;

    /// <summary>
    /// Determines if get opponent fbid the specified match.
    /// </summary>
    /// <returns>The opponent fbid.</returns>
    /// <param name="match">Match.</param>
    public static string GetOpponentFBId(MatchNode match)
    {
        // An invited match uses the recipient's Facebook id, since the challenger entry may not be
        // filled in yet.
        if (IsInvitedTypeMatch(match)) return match.fbRecipientID;

        return IsUserMatchCreator(match) ? match.challenger.fbUserID : match.creator.fbUserID;
    }

    public static bool IsInvitedTypeMatch(MatchNode match) => match.userState.Equals(GFConstants.MatchCategories.invitedMatchType);

    /// <summary>
    /// Gets the opponent candidate name.
    /// </summary>
    /// <returns>The opponent candidate name.</returns>
    /// <param name="match">Match.</param>
    public static string GetOpponentCandidateName(MatchNode match) => IsUserMatchCreator(match) ? match.challengerCandidate.name : match.creatorCandidate.name;

    /// <summary>
    /// Gets the opponent candidate's fb profile pic url.
    /// </summary>
    /// <returns>The opponent candidate's fb profile pic url.</returns>
    /// <param name="match">Match.</param>
    public static string GetOpponentCandidateFBPicUrl(MatchNode match) => !IsUserMatchCreator(match) ? match.creatorCandidate.imageURL : match.challengerCandidate.imageURL;

    /// <summary>
    /// Gets the latest opponent question.
    /// </summary>
    /// <returns>The latest opponent question.</returns>
    /// <param name="match">Match.</param>
    public static string GetLatestOpponentQuestion(MatchNode match)
    {
        // Falls back to the second most recent question when the opponent did not send the latest
        // one, and to a fixed message when neither was theirs.
        var result = DidOpponentSend1stMostRecentQuestion(match) ? match.mostRecentQuestion.question :
                     DidOpponentSendSecondQ(match) ? match.secondMostRecentQuestion.question : "Waiting on opponent to ask question";
        return result;
    }

    public static string GetLatestOpponentAnswerMsg(MatchNode match)
    {
        var answerMsg = DidOpponentSend1stMostRecentAnswer(match) ? match.mostRecentQuestion.answer :
                        DidOpponentSend2ndMostRecentAnswer(match) ? match.secondMostRecentQuestion.answer : "unanswered";
        return answerMsg;
    }

    /// <summary>
    /// Gets the user latest question message.
    /// </summary>
    /// <returns>The user latest question message.</returns>
    /// <param name="match">Match.</param>
    public static string GetUserLatestQuestionMsg(MatchNode match)
    {
        var questionMsg = DidUserSend1stMostRecentQuestion(match) ? match.mostRecentQuestion.question :
                          DidUserSendSecondMostRecentQuestion(match) ? match.secondMostRecentQuestion.question : "You haven't asked a question yet";
        return questionMsg;
    }

    public static long GetUserLatestQuestionEventId(MatchNode match)
    {
        var eventId = DidUserSend1stMostRecentQuestion(match) ? match.mostRecentQuestion.id :
                      DidUserSendSecondMostRecentQuestion(match) ? match.secondMostRecentQuestion.id : 0;
        return eventId;
    }

    /// <summary> Gets the 1st q answer sender identifier </summary>
    public static long Get1stQAnswerSenderId(MatchNode match)
    {
        // A sender of 0 or an answer other than yes or no counts as not answered; the answerer is
        // then reported as 0.
        if (match.mostRecentQuestion.sender.Equals(0) || !IsAnswerYesOrNo(match.mostRecentQuestion.answer))
        {
            return 0;   
        }

        long sender = match.mostRecentQuestion.sender;
        long creator = match.creator.id;
        long challenger = match.challenger.id;

        // The answerer is the other player than the sender. For example, with creator 11 and
        // challenger 22, a question sent by 11 returns 22. A sender matching neither player
        // returns the creator.
        var gfId = sender.Equals(creator) ? challenger : creator;
        return gfId;
    }

    public static long GetSecondQAnswerSenderID(MatchNode match)
    {
        // Unlike the first-question version, this one also requires a playable match.
        if (!IsMatchPlayable(match) ||
            match.secondMostRecentQuestion.sender.Equals(0) ||
            !IsAnswerYesOrNo(match.secondMostRecentQuestion.answer))
        {
            return 0;   
        }

        long sender = match.secondMostRecentQuestion.sender;
        long creator = match.creator.id;
        long challenger = match.challenger.id;

        var gfId = sender.Equals(creator) ? challenger : creator;
        return gfId;
    }

    /// <summary>
    /// Gets the latest answer sender identifier.
    /// </summary>
    /// <returns>The latest answer sender GF identifier.</returns>
    /// <param name="match">Match.</param>
    public static long GetLatestAnswerSenderID(MatchNode match)
    {
        long FirstQSender = Get1stQAnswerSenderId(match);
        long SecondQSender = GetSecondQAnswerSenderID(match);
        long gfId = 0;

        // Returns 0 unless both candidates are set, so a non-playable match never reports an
        // answerer.
        if (IsMatchPlayable(match))
        {
            if (!FirstQSender.Equals(0))
            {
                // The most recent question wins whenever it has a yes or no answer; the second
                // question is looked at only when the first is unanswered.
                gfId = FirstQSender;        // default to first q for single answer cases
            }
            else
            {
                gfId = !SecondQSender.Equals(0) ? SecondQSender : 0;  // If user/Opp haven't answered Q1, then opp/user answered Q2
            }
        }

        return gfId;
    }

    /// <summary>
    /// Determines if a user send the last question based on questions listed under the match.
    /// </summary>
    /// <returns><c>true</c> User answered the last question.</returns>
    /// <param name="match">Match.</param>
    public static bool DidUserSendLastAnswer(MatchNode match)
    {
        // The default "0" makes an unsaved id compare against 0, which GetLatestAnswerSenderID
        // returns when no answer exists, so this returns true in that case.
        long gfId = Convert.ToInt64(PlayerPrefs.GetString(GFConstants.Session.gf_id_key, "0"));
        return GetLatestAnswerSenderID(match).Equals(gfId);
    }

    /// <summary>
    /// Determines if a user send the most recent question based on questions listed under the match.
    /// </summary>
    /// <returns><c>true</c> User sends the most Recent Question <c>false</c> Opponent sends the most Recent Question.</returns>
    /// <param name="match">Match.</param>
    public static bool DidUserSend1stMostRecentQuestion(MatchNode match)
    {
        long gfId = Convert.ToInt64(PlayerPrefs.GetString(GFConstants.Session.gf_id_key, "0"));
        return IsMatchPlayable(match) && match.mostRecentQuestion.sender.Equals(gfId);
    }

    public static bool DidUserSendSecondMostRecentQuestion(MatchNode match)
    {
        long gfId = Convert.ToInt64(PlayerPrefs.GetString(GFConstants.Session.gf_id_key, "0"));
        return IsMatchPlayable(match) && match.secondMostRecentQuestion.sender.Equals(gfId);
    }

    /// <summary>
    /// Determines if a user send the last question based on questions listed under the match.
    /// </summary>
    /// <returns> <c>true</c> Opponent answered the last question.</returns>
    /// <param name="match">Match.</param>
    public static bool DidOpponentSendLastAnswer(MatchNode match)
    {
        long gfId = GetLatestAnswerSenderID(match);
        // The zero check keeps a missing answer from being matched against an opponent id of 0.
        return !gfId.Equals(0) && gfId.Equals(GetOpponentGFId(match));
    }

    /// <summary>
    /// Determines if an opponent answered the most recent question.
    /// </summary>
    public static bool DidOpponentSend1stMostRecentAnswer(MatchNode match)
    {
        long gfId = Get1stQAnswerSenderId(match);
        return !gfId.Equals(0) && gfId.Equals(GetOpponentGFId(match));
    }

    public static bool DidOpponentSend2ndMostRecentAnswer(MatchNode match)
    {
        // Without a zero check, this is true when GetSecondQAnswerSenderID returns 0 and the
        // opponent id is also 0.
        return GetOpponentGFId(match).Equals(GetSecondQAnswerSenderID(match));
    }

    /// <summary>
    /// Determines if an opponent sent the most recent question.
    /// </summary>
    /// <returns><c>true</c> Opponent sends the most Recent Question <c>false</c> User send the most Recent Question.</returns>
    /// <param name="match">Match.</param>
    public static bool DidOpponentSend1stMostRecentQuestion(MatchNode match)
    {
        long gfId = GetOpponentGFId(match);

        return IsMatchPlayable(match) && match.mostRecentQuestion.sender.Equals(gfId);
    }

    public static bool DidOpponentSendSecondQ(MatchNode match)
    {
        long gfId = GetOpponentGFId(match);

        return IsMatchPlayable(match) && match.secondMostRecentQuestion.sender.Equals(gfId);
    }

    //Used in Ended State
    public static bool WasFinalGuessCorrect(MatchNode match)
    {
        // When the user made the guess, a user win means the guess was right. When the opponent
        // guessed, a user win means the opponent's guess was wrong.
        return DidUserSendFinalGuess(match) ? DidUserWin(match) : !DidUserWin(match);
    }

    public static string GetFinalGuessCandidateImageUrl(MatchNode match, List<CandidateNode> candidates)
    {
        string imageUrl = string.Empty;

        // A null list gives an empty string rather than throwing, since candidates may not be
        // loaded yet.
        if (candidates == null) return imageUrl;

        long guessId = match.mostRecentQuestion.guess;

        // Every candidate is checked with no early exit; if ids repeat, the last match decides the
        // url.
        candidates.ForEach((CandidateNode candidate) =>
        {
            if (candidate.id.Equals(guessId))
            {
                imageUrl = candidate.imageURL;
            }
        });

        return imageUrl;
    }

    /// <summary>
    /// Gets the candidate image from the GFMatch object
    /// </summary>
    /// <returns> If user sent the final a guess, then it is the opponents profile pic, else it is the user's</returns>
    public static string GetActualCandidateImageUrl(MatchNode match)
    {
        // The guesser was guessing the other player's candidate, so that candidate is the real one
        // to show.
        return DidUserSendFinalGuess(match) ? GetOpponentCandidateFBPicUrl(match) : GetUserCandidateFBPicUrl(match);
    }

    /// <summary>
    /// Did user send final guess.
    /// </summary>
    /// <returns><c>true</c> user sent final guess, <c>false</c> otherwise.</returns>
    /// <param name="match">Match.</param>
    public static bool DidUserSendFinalGuess(MatchNode match)
    {
        //Call after DidUserSend1stMostRecentQuestion to verify the friend guess is the last question asked
        return match.mostRecentQuestion.type.Equals(GFConstants.eventTypeGuess) && DidUserSend1stMostRecentQuestion(match);
    }

    public static bool DidUserWin(MatchNode match)
    {
        // Throws when no session id is stored, since long.Parse cannot read an empty string.
        long gfId = long.Parse(PlayerPrefs.GetString(GFConstants.Session.gf_id_key, string.Empty));
        return match.winner.Equals(gfId);
    }

    public static bool IsAnswerYesOrNo(string answer)
    {
        // The comparison ignores case, so "Yes" and "NO" count; a null answer throws here.
        return answer.ToLower().Equals("yes") || answer.ToLower().Equals("no");
    }

    public static string GetWinnerName(MatchNode match)
    {
        // The user's own name comes from the stored Facebook name and is empty if none is saved.
        return DidUserWin(match) ? PlayerPrefs.GetString(GFConstants.Session.fb_user_name_key, string.Empty) : GetOpponentGFName(match);
    }

    public static string GetLoserName(MatchNode match)
    {
        return !DidUserWin(match) ? PlayerPrefs.GetString(GFConstants.Session.fb_user_name_key, string.Empty) : GetOpponentGFName(match);
    }

    public static string GetWinnerSFName(MatchNode match)
    {
        // The names here are the candidates of the winning and losing sides, not the players.
        return DidUserWin(match) ? GetUserCandidateName(match) : GetOpponentCandidateName(match);
    }

    public static string GetLoserSFName(MatchNode match)
    {
        return !DidUserWin(match) ? GetUserCandidateName(match) : GetOpponentCandidateName(match);
    }

    public static string GetWinnerSFImageUrl(MatchNode match)
    {
        return DidUserWin(match) ? GetUserCandidateFBPicUrl(match) : GetOpponentCandidateFBPicUrl(match);
    }

    public static string GetLoserSFImageUrl(MatchNode match)
    {
        return !DidUserWin(match) ? GetUserCandidateFBPicUrl(match) : GetOpponentCandidateFBPicUrl(match);
    }

    #endregion

    #endregion
}
