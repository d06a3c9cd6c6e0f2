/// <summary>
/// The screen ScreenStateMachine shows now.
/// </summary>
public enum ScreenStates
{
    GameMenu = 0,
    Gameboard,
    CandidateSelect,
    GameResults,
    Settings
}
