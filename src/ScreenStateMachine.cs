using UnityEngine;

/// <summary>
/// Decides which screen shows. Settings is a state of its FiniteStateMachine, entered when the
/// settings button is clicked; the other screens are shown directly by the Show* methods, which
/// set the state name, have ScreenController open that panel and lay out the top bar for it.
/// </summary>
public class ScreenStateMachine : MonoSingleton<ScreenStateMachine>
{

    #region Declarations

    private static string logClass;

    private FiniteStateMachine<ScreenStateMachine> FSM;

    public ScreenStates State { get; private set; }

    protected ScreenStateMachine() { }

    #endregion

    #region LifeCycle

    void Awake()
    {
        logClass = GetType().Name;

        // No screen state until the first change: Settings is the only FSM state.
        FSM = new FiniteStateMachine<ScreenStateMachine>();
        FSM.Configure(this, null);
    }

    /// <summary>
    /// The events are static, so this listens only while enabled.
    /// </summary>
    void OnEnable()
    {
        RegisterEvents();
    }

    void OnDisable()
    {
        UnregisterEvents();
    }

    void RegisterEvents()
    {
        MatchViewerUI.SettingsClicked += OnSettingsClicked;
        TopBarController.BackButtonClicked += OnBackButtonClicked;
    }

    void UnregisterEvents()
    {
        MatchViewerUI.SettingsClicked -= OnSettingsClicked;
        TopBarController.BackButtonClicked -= OnBackButtonClicked;
    }

    #endregion

    #region Event Callbacks

    void OnSettingsClicked()
    {
        FSM.ChangeState(Settings.Instance);
    }

    void OnBackButtonClicked()
    {
        ShowGameMenuPanel();
    }

    #endregion

    #region State Machine Actions

    public void SetNewState(ScreenStates state)
    {
        Logger.Instance.Log(logClass, string.Format("Screen state {0} -> {1}", State, state));
        State = state;
    }

    /// <summary>
    /// Runs the current FSM state's Execute.
    /// </summary>
    public void StateExecute()
    {
        FSM.Update();
    }

    #endregion

    #region Screens

    /// <summary>
    /// The game menu is where the match list lives, so it is fetched again on every showing;
    /// the end-of-game banner is taken down.
    /// </summary>
    public void ShowGameMenuPanel()
    {
        SetNewState(ScreenStates.GameMenu);
        ScreenController.Instance.OpenGameMenuPanel();

        SetTopBar(false, false, false);

        MatchViewerUI.Instance.RefreshMatches();
        FBAdManager.Instance.HideCurrentAd();
    }

    public void ShowGameboardPanel()
    {
        SetNewState(ScreenStates.Gameboard);
        ScreenController.Instance.OpenGameboardPanel();

        SetTopBar(true, true, true);
    }

    /// <summary>
    /// The match's events are not loaded while a secret friend is being picked, so there is no
    /// chat here.
    /// </summary>
    public void ShowCandidateSelectPanel()
    {
        SetNewState(ScreenStates.CandidateSelect);
        ScreenController.Instance.OpenCandidateSelectPanel();

        SetTopBar(true, true, false);
    }

    /// <summary>
    /// The match is over, so there is no chat; the end-of-game banner ad shows.
    /// </summary>
    public void ShowGameResultsPanel()
    {
        SetNewState(ScreenStates.GameResults);
        ScreenController.Instance.OpenGameResultsPanel();

        SetTopBar(true, true, false);

        FBAdManager.Instance.DisplayBannerAd();
    }

    /// <summary>
    /// Lays out the top bar as Settings does for its screen; sharing is offered on every screen.
    /// </summary>
    private void SetTopBar(bool opponentInfo, bool backButton, bool chatButton)
    {
        TopBarController.Instance.SetOpponentInfoActive(opponentInfo);
        TopBarController.Instance.SetBackButtonActive(backButton);
        TopBarController.Instance.SetChatButtonActive(chatButton);
        TopBarController.Instance.SetShareButtonActive(true);
    }

    #endregion

}
