/// <summary>
/// Runs one state at a time for its owner: the old state is exited before the new one is entered.
/// </summary>
public class FiniteStateMachine<T>
{
    private T mOwner;
    private FSMState<T> mCurrentState;

    public FSMState<T> CurrentState {
        get { return mCurrentState; }
    }

    public void Awake() {
        mCurrentState = null;
    }

    public void Configure(T owner, FSMState<T> initialState) {
        mOwner = owner;
        ChangeState(initialState);
    }

    public void Update() {
        if (mCurrentState != null) mCurrentState.Execute(mOwner);
    }

    /// <summary>
    /// The old state's Exit still sees itself as the current state. A state that changes state
    /// from its Enter wins: nothing is set after Enter returns.
    /// </summary>
    public void ChangeState(FSMState<T> newState) {
        if (mCurrentState != null) mCurrentState.Exit(mOwner);
        mCurrentState = newState;
        if (mCurrentState != null) mCurrentState.Enter(mOwner);
    }
}
