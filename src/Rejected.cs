/*
 * Singleton match state for a declined invite. Enter acts only when arriving from another state:
 * it records Rejected and executes. Execute builds a prompt modal saying the invite was declined,
 * with the prompt panel's close method as its button callback.
 */
using UnityEngine;
using UnityEngine.Events;

public class Rejected : FSMState<MatchStateMachine> {
	
	static string _logClass;
	
	static readonly Rejected instance = new Rejected();
	
	static Rejected () {}
	Rejected () {}
	
	public static Rejected Instance {
		get { 
			return instance;
		}
	}

    public override void Enter(MatchStateMachine m)
    {
        _logClass = GetType().Name;

        if (m.State != GameStates.Rejected)
        {
            Logger.Instance.Log(_logClass, "Entering " + _logClass + " State...");

            m.ChangeCurrentStateName(GameStates.Rejected);
            m.StateExecute();
        }
    }

	public override void Execute(MatchStateMachine m)
	{
		Logger.Instance.Log(_logClass, "Executing " + _logClass + " State...");
        DisplayRejectedPrompt();
    }

	public override void Exit(MatchStateMachine m)
	{
		// Goes to Unity's console through Debug.Log, not through Logger with the class name.
		Debug.Log("Leaving the Rejected State...");
	}

    void DisplayRejectedPrompt()
    {
        string[] buttons = { "Ok!", string.Empty, string.Empty};
        // ClosePanel is passed as a delegate here, not called.
        UnityAction buttonFunction = PromptPanelManager.Instance.ClosePanel;

        PromptPanelManager.Instance.BuildPromptModal(string.Format("Match Invite was Declined."), buttons, buttonFunction);
    }
}
