/// <summary>
/// Singleton match state for the user's guess. Enter fills the log name and, unless already in
/// Guessing, records Guessing and executes, which shows the gameboard's guess panel. WaitingOnUser
/// hides that panel again when it follows this state.
/// </summary>
public class Guessing : FSMState<MatchStateMachine> {

	static string _logClass;
    
	static readonly Guessing instance = new Guessing();
	
	static Guessing () {}
	Guessing () {}
	
	public static Guessing Instance {
		get { 
			return instance;
		}
    }

    public override void Enter(MatchStateMachine m)
    {
        _logClass = GetType().Name;

        if (m.State != GameStates.Guessing)
        {
            Logger.Instance.Log(_logClass, "Entering Guessing State...");

            m.ChangeCurrentStateName(GameStates.Guessing);
            m.StateExecute();
        }
    }

	public override void Execute(MatchStateMachine m)
	{
        Logger.Instance.Log(_logClass, "Executing Guessing State...");
        GameboardViewController.Instance.ShowGuessPanel();
    }

	public override void Exit(MatchStateMachine m)
	{
		Logger.Instance.Log(_logClass, "Leaving " + _logClass + " State...");
    }

}
