/// <summary>
/// Singleton match state for a pending question. Enter fills logClass and, unless already in
/// QuestionPending, runs playable setup when the state being left is GameInit, records
/// QuestionPending and executes. Execute passes the match to the gameboard view's question-pending
/// handler. The setup check must precede the name change because it reads the previous state;
/// re-entry from QuestionPending does nothing.
/// </summary>
public class QuestionPending : FSMState<MatchStateMachine> {

	static string logClass;
    
	static readonly QuestionPending instance = new QuestionPending();
	static QuestionPending () {}
	QuestionPending () {}

    public static QuestionPending Instance {
		get { 
			return instance;
		}
	}

    public override void Enter(MatchStateMachine m)
    {
        logClass = GetType().Name;
        
        if (m.State != GameStates.QuestionPending)
        {
            Logger.Instance.Log(logClass, "Entering " + logClass + " State...");
            this.InitSetupCheck(m); //Sets the flow to Playable VS. NotPlayable depending on curr state
            
            m.ChangeCurrentStateName(GameStates.QuestionPending);
            m.StateExecute ();
        }
    }

	public override void Execute(MatchStateMachine m)
	{
        Logger.Instance.Log(logClass, "Executing " + logClass + "State...");
        GameboardViewController.Instance.QuestionPendingState(m.Match);
    }

	public override void Exit(MatchStateMachine m)
	{
        Logger.Instance.Log(logClass, "Leaving " + logClass + " State...");
    }

    void InitSetupCheck(MatchStateMachine m)
    {
        if (m.State == GameStates.GameInit)
        {
            m.PlayableMatchSetup();
        }  
    }

}
