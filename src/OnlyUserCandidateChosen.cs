/*
 * Singleton match state for when only the user's candidate is set. Enter fills the log name and,
 * unless already in this state, records it and executes. Execute shows the gameboard panel and
 * then runs not-playable setup on the machine. MatchStarted runs playable setup when entered from
 * here.
 */
using GFNode;

public class OnlyUserCandidateChosen : FSMState<MatchStateMachine> {
	
	static string _logClass;
    
	static readonly OnlyUserCandidateChosen instance = new OnlyUserCandidateChosen();
	
	static OnlyUserCandidateChosen () {}
	OnlyUserCandidateChosen () {}
	
	public static OnlyUserCandidateChosen Instance {
		get { 
			return instance;
		}
    }

    public override void Enter(MatchStateMachine m)
    {
        _logClass = GetType().Name;

        if (m.State != GameStates.OnlyUserCandidateChosen)
        {					
            Logger.Instance.Log(_logClass, "Entering " + _logClass + " State...");

            m.ChangeCurrentStateName(GameStates.OnlyUserCandidateChosen);
            m.StateExecute();
        }
    }

	public override void Execute(MatchStateMachine m)
	{
        Logger.Instance.Log(_logClass, "Executing " + _logClass + "State...");
        ScreenStateMachine.Instance.ShowGameboardPanel();
        // Runs on every execution, not only when coming from GameInit.
        m.NotPlayableMatchSetup();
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
