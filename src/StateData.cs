/// <summary>
/// One state of a StateMachine: its callbacks and the states it may change to.
/// </summary>
public class StateData<T>
{
    public delegate void StateCallback();

    public T state;
    public StateCallback onEnter;
    public StateCallback onExit;
    public T[] transitions;
    public bool logRefusedChanges;

    public StateData(T state, StateCallback onEnter, StateCallback onExit, T[] transitions, bool logRefusedChanges)
    {
        this.state = state;
        this.onEnter = onEnter;
        this.onExit = onExit;
        this.transitions = transitions;
        this.logRefusedChanges = logRefusedChanges;
    }
}
