/*
 * Singleton match state for a started match. Enter acts only when arriving from another state: it
 * may run playable setup, then records MatchStarted and executes. Execute passes the match to the
 * gameboard view's match-started handler.
 */
using GFNode;

public class MatchStarted : FSMState<MatchStateMachine> {
	
	static string _logClass;
    
	static readonly MatchStarted instance = new MatchStarted();
	static MatchStarted () {}
	MatchStarted () {}
	
	public static MatchStarted Instance {
		get { 
			return instance;
		}
	}

    public override void Enter(MatchStateMachine m)
    {
        _logClass = GetType().Name;
        
        if (m.State != GameStates.MatchStarted)
        {
            Logger.Instance.Log(_logClass, "Entering " + _logClass + " State...");
            this.InitSetupCheck(m); //Sets the flow to Playable VS. NotPlayable depending on curr state
            
            m.ChangeCurrentStateName(GameStates.MatchStarted);
            m.StateExecute ();
        }
    }

	public override void Execute(MatchStateMachine m)
	{
        Logger.Instance.Log(_logClass, "Executing MatchStarted State...");
        GameboardViewController.Instance.OnMatchStarted(m.Match);
 	}

	public override void Exit(MatchStateMachine m)
	{
        Logger.Instance.Log(_logClass, "Leaving MatchStarted State...");
    }

    /// <summary>
    /// Unlike the other states' checks, which test only GameInit, playable setup also runs when
    /// arriving from either one-candidate-chosen state. It must be called before the name change so
    /// it still sees that state.
    /// </summary>
    void InitSetupCheck(MatchStateMachine m)
    {
        if (m.State == GameStates.GameInit || //0 is default state in GameStates.cs
            m.State == GameStates.OnlyUserCandidateChosen ||
            m.State == GameStates.OnlyEnemyCandidateChosen)
        {
            m.PlayableMatchSetup();
        }  
    }
}
