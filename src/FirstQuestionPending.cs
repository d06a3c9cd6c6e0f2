/*
 * Singleton match state for the point where the first question is awaited. Enter acts only when
 * coming from another state: it runs playable setup if that state was GameInit, records
 * FirstQuestionPending, then executes. Execute passes the match to the gameboard view's
 * first-question handler.
 */
using GFNode;

public class FirstQuestionPending : FSMState<MatchStateMachine> {
	
	static string _logClass;
    
	static readonly FirstQuestionPending instance = new FirstQuestionPending();
	
	static FirstQuestionPending () {}
	FirstQuestionPending () {}
	
	public static FirstQuestionPending Instance {
		get { 
			return instance;
		}
	}

    public override void Enter(MatchStateMachine m)
    {
        _logClass = GetType().Name;
        
        if (m.State != GameStates.FirstQuestionPending)
        {
            Logger.Instance.Log(_logClass, "Entering " + _logClass + " State...");
            this.InitSetupCheck(m); //Sets the flow to Playable VS. NotPlayable depending on curr state
            
            // The name change follows the setup check because the check reads the state being
            // left.
            m.ChangeCurrentStateName(GameStates.FirstQuestionPending);
            m.StateExecute ();
        }
    }

	public override void Execute(MatchStateMachine m)
	{
        Logger.Instance.Log(_logClass, "Executing FirstQuestionPending State...");
        GameboardViewController.Instance.OnFirstQuestionPending(m.Match);
	}

	public override void Exit(MatchStateMachine m)
	{
		Logger.Instance.Log(_logClass, "Leaving " + _logClass + " State...");
    }

    /// <summary>
    /// Only GameInit triggers setup; arriving from any other state runs no setup here.
    /// </summary>
    void InitSetupCheck(MatchStateMachine m)
    {
        if (m.State == GameStates.GameInit)
        {
            m.PlayableMatchSetup();
        }  
    }

}
