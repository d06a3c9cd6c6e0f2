/*
 * Singleton match state for a resigned match. Enter acts only when arriving from another state,
 * then records Resigned and executes. Execute builds winner and loser objects from the same match
 * and hands both to the final-guess modal controller.
 */
using GFNode;

public class Resigned : FSMState<MatchStateMachine> {

	static string _logClass;
    
	static readonly Resigned instance = new Resigned();
	
	static Resigned () {}
	Resigned () {}
	
	public static Resigned Instance {
		get { 
			return instance;
		}
	}

    public override void Enter(MatchStateMachine m)
    {
        _logClass = GetType().Name;

        // Re-entering while already Resigned does nothing, so the modal is not built a second
        // time.
        if (m.State != GameStates.Resigned)
        {
            Logger.Instance.Log(_logClass, "Entering " + _logClass + " State...");

            m.ChangeCurrentStateName(GameStates.Resigned);
            m.StateExecute();
        }
    }

	public override void Execute(MatchStateMachine m)
	{
		Logger.Instance.Log(_logClass, "Executing " + _logClass + " State...");
        ShowFinalGuessModal(m.Match);
    }

	public override void Exit(MatchStateMachine m)
	{
		Logger.Instance.Log(_logClass, "Leaving " + _logClass + " State...");
	}

    void ShowFinalGuessModal(MatchNode match)
    {
        WinOrLoseObject winner = WinOrLoseObject.BuildWinnerObject(match);
        WinOrLoseObject loser = WinOrLoseObject.BuildLoserObject(match);

        FinalGuessModalController.Instance.BuildFinalGuessModal(winner, loser);
    }
}
