/// <summary>
/// One state of a FiniteStateMachine; T is the machine's owner, handed to every call.
/// </summary>
public abstract class FSMState<T>
{
    public abstract void Enter(T entity);

    public abstract void Execute(T entity);

    public abstract void Exit(T entity);
}
