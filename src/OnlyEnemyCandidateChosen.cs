/// <summary>
/// Singleton match state for when only the opponent's candidate is set. Enter fills the log name
/// and, unless already in this state, records it and executes, which opens candidate selection for
/// the match just as NoCandidatesChosen does. Moving from here to MatchStarted makes MatchStarted
/// run playable setup, since that state's check includes this one.
/// </summary>
public class OnlyEnemyCandidateChosen : FSMState<MatchStateMachine> {

	static string _logClass;
    
	static readonly OnlyEnemyCandidateChosen instance = new OnlyEnemyCandidateChosen();
	
	static OnlyEnemyCandidateChosen () {}
	OnlyEnemyCandidateChosen () {}
	
	public static OnlyEnemyCandidateChosen Instance {
		get { 
			return instance;
		}
    }

    public override void Enter(MatchStateMachine m)
    {
        _logClass = GetType().Name;

        if (m.State != GameStates.OnlyEnemyCandidateChosen)
        {
            Logger.Instance.Log(_logClass, "Entering " + _logClass + " State...");

            m.ChangeCurrentStateName(GameStates.OnlyEnemyCandidateChosen);
            m.StateExecute();
        }
    }

	public override void Execute(MatchStateMachine m)
	{
        Logger.Instance.Log(_logClass, "Executing " + _logClass + "State...");
        CharSelectUI.Instance.ShowCandidateSelect(m.Match);
    }

	public override void Exit(MatchStateMachine m)
	{
        Logger.Instance.Log(_logClass, "Leaving " + _logClass + " State...");
    }

    void InitSetupCheck(MatchStateMachine m)
    {
        if (m.State == GameStates.GameInit)
        {
            m.NotPlayableMatchSetup();
        }
    }

}
