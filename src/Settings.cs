/*
 * Settings screen state for the screen state machine, held as one instance made in the static
 * constructor. Enter acts only if the machine is not already in the Settings state: it logs,
 * records the new state and calls StateExecute. Execute opens the settings panel and sets the top
 * bar to hide the opponent info and chat button while showing the back and share buttons. Exit
 * only logs.
 */
using UnityEngine;

public class Settings : FSMState<ScreenStateMachine>
{

    #region Declarations

    private static string _logClass;

    #endregion

    #region Singleton Patter

    private static readonly Settings instance;

    static Settings() { instance = new Settings(); }

    /// <summary>
    /// Private, so Instance is the only way to get this state.
    /// </summary>
    private Settings() { }

    public static Settings Instance { get { return instance; } }


    #endregion

    #region FSMState Required

    public override void Enter(ScreenStateMachine s)
    {
        // Execute and Exit log with this name, so they need Enter to have run once before them.
        _logClass = GetType().Name;
        // Guards against entering again while already in Settings, which would reopen the panel.
        if (s.State != ScreenStates.Settings)
        {
            Logger.Instance.Log(_logClass, "Entering " + _logClass + " Screen State...");

            s.SetNewState(ScreenStates.Settings);
            s.StateExecute();
        }
    }

    public override void Execute(ScreenStateMachine s)
    {
        Logger.Instance.Log(_logClass, "Executing " + _logClass + " Screen State...");

        SetScreenObjects();
        SetTopBarObjects();
    }

    public override void Exit(ScreenStateMachine s)
    {
        Logger.Instance.Log(_logClass, "Leaving " + _logClass + " Screen State...");
    }

    #endregion Required

    #region HelperMethods

    private void SetScreenObjects()
    {
        ScreenController.Instance.OpenSettingsPanel();
    }

    private void SetTopBarObjects()
    {
        TopBarController.Instance.SetOpponentInfoActive(false);
        TopBarController.Instance.SetBackButtonActive(true);
        TopBarController.Instance.SetChatButtonActive(false);
        TopBarController.Instance.SetShareButtonActive(true);
    }

    #endregion

}
