/// <summary>
/// Singleton starting state of the match machine. Enter fills the shared log name and, unless the
/// machine is already in GameInit, records GameInit and executes, which only logs. Other states
/// test for GameInit as the state being left to decide whether match setup still has to run.
/// </summary>
public class GameInit : FSMState<MatchStateMachine> {
	
	static string _logClass;
    
	static readonly GameInit instance = new GameInit();
	
	static GameInit () {}
	GameInit () {}
	
	public static GameInit Instance {
		get { 
			return instance;
		}
	}

    public override void Enter(MatchStateMachine m)
    {        
        _logClass = GetType().Name;
        
        if (m.State != GameStates.GameInit) //0 is GameInit in GameStates.cs
        {
            Logger.Instance.Log(_logClass, "Entering " + _logClass + " State...");
            m.ChangeCurrentStateName(GameStates.GameInit);
            m.StateExecute ();
        }
    }

	public override void Execute(MatchStateMachine m)
	{
		Logger.Instance.Log(_logClass, "Executing " + _logClass + " State...");
    }

	public override void Exit(MatchStateMachine m)
	{
        Logger.Instance.Log(_logClass, "Leaving " + _logClass + " State...");
	}
}
