/// <summary>
/// Singleton match state for waiting on the opponent. Enter fills the log name and, unless already
/// in WaitingForOpponent, runs playable setup if the state being left is GameInit. It then records
/// WaitingForOpponent and executes, passing the match to the gameboard view's waiting-for-opponent
/// handler. The setup check must come first since it reads the previous state, and a repeat entry
/// does nothing.
/// </summary>
public class WaitingForOpponent : FSMState<MatchStateMachine> {
	
	static string _logClass;
    
	static readonly WaitingForOpponent instance = new WaitingForOpponent();
	
	static WaitingForOpponent () {}
	WaitingForOpponent () {}
	
	public static WaitingForOpponent Instance {
		get { 
			return instance;
		}
	}

    public override void Enter(MatchStateMachine m)
    {
        _logClass = GetType().Name;
        
        if (m.State != GameStates.WaitingForOpponent)
        {
            Logger.Instance.Log(_logClass, "Entering " + _logClass + " State...");
            this.InitSetupCheck(m); //Sets the flow to Playable VS. NotPlayable depending on curr state
            
            m.ChangeCurrentStateName(GameStates.WaitingForOpponent);
            m.StateExecute ();
        }
    }

	public override void Execute(MatchStateMachine m)
	{
        Logger.Instance.Log(_logClass, "Executing " + _logClass + "State...");
        GameboardViewController.Instance.WaitingForOpponentState(m.Match);
    }

	public override void Exit(MatchStateMachine m)
	{
        Logger.Instance.Log(_logClass, "Leaving " + _logClass + " State...");
    }

    void InitSetupCheck(MatchStateMachine m)
    {
        if (m.State == GameStates.GameInit)
        {
            m.PlayableMatchSetup();
        }  
    }

}
