/// <summary>
/// Names of the match states. GameInit must stay 0: it is the default a new MatchStateMachine
/// starts in, and every state compares against it to decide whether setup is needed.
/// </summary>
public enum GameStates
{
    GameInit = 0,
    AnswerPending,
    Ended,
    FirstQuestionPending,
    Guessing,
    InvitePending,
    MatchStarted,
    NoCandidatesChosen,
    OnlyEnemyCandidateChosen,
    OnlyUserCandidateChosen,
    QuestionPending,
    Rejected,
    Resigned,
    WaitingForOpponent,
    WaitingOnUser
}
