/// <summary>
/// Singleton match state for a match where no candidate has been picked yet. Enter fills the log
/// name and, unless already in NoCandidatesChosen, records that state and executes, which opens the
/// candidate-select UI for the match. OnlyEnemyCandidateChosen makes the same UI call, so both
/// states open candidate selection.
/// </summary>
public class NoCandidatesChosen : FSMState<MatchStateMachine> {

	static string _logClass;
    
	static readonly NoCandidatesChosen instance = new NoCandidatesChosen();
	
	static NoCandidatesChosen () {}
    NoCandidatesChosen () {}
	
	public static NoCandidatesChosen Instance {
		get { 
			return instance;
		}
    }

    public override void Enter(MatchStateMachine m)
    {
        _logClass = GetType().Name;

        if (m.State != GameStates.NoCandidatesChosen)
        {
            Logger.Instance.Log(_logClass, "Entering " + _logClass + " State...");

            m.ChangeCurrentStateName(GameStates.NoCandidatesChosen);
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
