/*
 * Singleton match state. Entered from any other state, it runs playable match setup if the machine
 * was still in GameInit. It then records AnswerPending as the current state and executes, which
 * hands the match to the gameboard view's answer-pending display.
 */
using GFNode;

public class AnswerPending : FSMState<MatchStateMachine> {

	static string _logClass;
    
	static readonly AnswerPending instance = new AnswerPending();
	
	static AnswerPending () {}
	AnswerPending () {}
	
	public static AnswerPending Instance {
		get { 
			return instance;
		}
	}

    public override void Enter(MatchStateMachine m)
    {
        _logClass = GetType().Name;
        
        // Re-entering while already in AnswerPending does nothing, so Execute is not repeated.
        if (m.State != GameStates.AnswerPending)
        {
            Logger.Instance.Log(_logClass, "Entering AnswerPending State...");
            // Must run before the name change, since it tests the state being left.
            this.InitSetupCheck(m);
            
            m.ChangeCurrentStateName(GameStates.AnswerPending);
            m.StateExecute ();
        }
    }

	public override void Execute(MatchStateMachine m)
	{
        Logger.Instance.Log(_logClass, "Executing " + _logClass + " State...");
        GameboardViewController.Instance.AnswerPendingState(m.Match);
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
