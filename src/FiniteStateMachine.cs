/// <summary>
/// Keeps the owner's current and previous state. ChangeState leaves the current state (Exit) and
/// enters the new one, which is already current while its Enter runs, so an Enter that calls back
/// into Update executes the new state.
/// </summary>
public class FiniteStateMachine<T>
{
    private T owner;
    private FSMState<T> currentState;
    private FSMState<T> previousState;

    /// <summary>
    /// A null initial state leaves the machine without a state until the first ChangeState.
    /// </summary>
    public void Configure(T owner, FSMState<T> initialState)
    {
        this.owner = owner;
        ChangeState(initialState);
    }

    public void Update()
    {
        if (currentState != null)
        {
            currentState.Execute(owner);
        }
    }

    public void ChangeState(FSMState<T> newState)
    {
        previousState = currentState;

        if (currentState != null)
        {
            currentState.Exit(owner);
        }

        currentState = newState;

        if (currentState != null)
        {
            currentState.Enter(owner);
        }
    }

    public FSMState<T> GetPreviousState()
    {
        return previousState;
    }
}
