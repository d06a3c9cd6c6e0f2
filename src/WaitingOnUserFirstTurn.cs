/// <summary>
/// Singleton match state whose Enter first fills the log name that Exit later uses. When the
/// machine is not already in WaitingOnUser, Enter runs playable setup if the state being left is
/// GameInit. It then records WaitingOnUser as the current state name and calls StateExecute.
/// </summary>
public class WaitingOnUserFirstTurn : FSMState<MatchStateMachine>
{
    static string _logClass;

    static readonly WaitingOnUserFirstTurn instance = new WaitingOnUserFirstTurn();

    static WaitingOnUserFirstTurn() { }
    WaitingOnUserFirstTurn() { }

    public static WaitingOnUserFirstTurn Instance
    {
        get
        {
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
            m.StateExecute();
        }
    }

    public override void Execute(MatchStateMachine m)
    {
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
