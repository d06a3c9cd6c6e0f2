/// <summary>
/// Singleton match state for a finished match. Enter fills the shared log name and, only when the
/// machine is not already Ended, records Ended and runs Execute. Execute passes the whole machine,
/// not just its match, to the gameboard view's game-over display. Re-entry from Ended itself does
/// nothing.
/// </summary>
public class Ended : FSMState<MatchStateMachine> {
	
	static string _logClass;
	
	static readonly Ended instance = new Ended();
	
	static Ended () {}
	Ended () {}
	
	public static Ended Instance {
		get { 
			return instance;
		}
	}

    public override void Enter(MatchStateMachine m)
    {
        _logClass = GetType().Name;

        if (m.State != GameStates.Ended)
        {
            Logger.Instance.Log(_logClass, "Entering " + _logClass + " State...");

            m.ChangeCurrentStateName(GameStates.Ended);
            m.StateExecute();
        }
    }

	public override void Execute(MatchStateMachine m)
	{
		Logger.Instance.Log(_logClass, "Executing " + _logClass + " State...");
        GameboardViewController.Instance.DisplayGameOverState(m);
    }

	public override void Exit(MatchStateMachine m)
	{
		Logger.Instance.Log(_logClass, "Leaving " + _logClass + " State...");
	}
}
