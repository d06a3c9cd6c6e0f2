/// <summary>
/// Singleton match state for a match whose invite is still open. Enter fills logClass and, unless
/// already in InvitePending, runs not-playable setup when leaving GameInit, records InvitePending
/// and executes. Execute shows the gameboard panel and puts the view in its
/// only-user-chosen-candidate state for the match. It then runs not-playable setup on the machine
/// on every execution.
/// </summary>
public class InvitePending : FSMState<MatchStateMachine> {

	static string logClass;
    
	static readonly InvitePending instance = new InvitePending();
	
	static InvitePending () {}
	InvitePending () {}
	
	public static InvitePending Instance {
		get { 
			return instance;
		}
	}

    public override void Enter(MatchStateMachine m)
    {
        logClass = GetType().Name;

        if (m.State != GameStates.InvitePending)
        {
            Logger.Instance.Log(logClass, string.Format("Entering {0} State...", logClass));
            this.InitSetupCheck(m);

            m.ChangeCurrentStateName(GameStates.InvitePending);
            m.StateExecute();
        }
    }

    public override void Execute(MatchStateMachine m)
	{
        Logger.Instance.Log(logClass, string.Format("Executing {0} State...", logClass));
        ScreenStateMachine.Instance.ShowGameboardPanel();
        GameboardViewController.Instance.OnlyUserChosenCandidateState(m.Match);
        m.NotPlayableMatchSetup();
    }

	public override void Exit(MatchStateMachine m)
	{
        Logger.Instance.Log(logClass, string.Format("Leaving {0} State...", logClass));
    }

    void InitSetupCheck(MatchStateMachine m)
    {
        if (m.State == GameStates.GameInit)
        {
            m.NotPlayableMatchSetup();
        }
    }

}
