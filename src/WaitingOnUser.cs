/// <summary>
/// Singleton match state for the user's turn. Enter, unless already in WaitingOnUser, runs playable
/// setup when leaving GameInit, records WaitingOnUser and executes. Execute compares the machine's
/// previous state with the Guessing singleton by reference, which works because each state has one
/// instance. After a guess it hides the guess panel, then always passes the match to the gameboard
/// view's waiting-on-user handler.
/// </summary>
public class WaitingOnUser : FSMState<MatchStateMachine> {
	
	static string _logClass;
    
	static readonly WaitingOnUser instance = new WaitingOnUser();
	
	static WaitingOnUser () {}
	WaitingOnUser () {}
	
	public static WaitingOnUser Instance {
		get { 
			return instance;
		}
	}

    public override void Enter(MatchStateMachine m)
    {
        _logClass = GetType().Name;
        
        if (m.State != GameStates.WaitingOnUser)
        {
            Logger.Instance.Log(_logClass, "Entering " + _logClass + " State...");
            this.InitSetupCheck(m);
            
            m.ChangeCurrentStateName(GameStates.WaitingOnUser);
            m.StateExecute ();
        }
    }

	public override void Execute(MatchStateMachine m)
	{
		Logger.Instance.Log(_logClass, "Executing WaitingOnUser State...");
        if (m.GetPreviousState() == Guessing.Instance)
        {
            //The user guessed wrong; they must wait.
            GameboardViewController.Instance.HideGuessPanel();
        }
        GameboardViewController.Instance.WaitingOnUserState(m.Match);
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
