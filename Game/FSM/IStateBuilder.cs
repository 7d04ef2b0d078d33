using System;

namespace FSM
{
    /// <summary>
    /// Configures one state of type T; End returns to TParent, the builder of the enclosing state.
    /// </summary>
    public interface IStateBuilder<T, TParent> where T : AbstractState, new()
    {
        /// <summary>
        /// Adds a child state and returns its builder.
        /// </summary>
        IStateBuilder<NewStateT, IStateBuilder<T, TParent>> State<NewStateT>() where NewStateT : AbstractState, new();
        IStateBuilder<NewStateT, IStateBuilder<T, TParent>> State<NewStateT>(string name) where NewStateT : AbstractState, new();
        IStateBuilder<State, IStateBuilder<T, TParent>> State(string name);

        IStateBuilder<T, TParent> Enter(Action<T> onEnter);
        IStateBuilder<T, TParent> Exit(Action<T> onExit);
        IStateBuilder<T, TParent> Update(Action<T, float> onUpdate);
        IStateBuilder<T, TParent> Condition(Func<bool> predicate, Action<T> action);
        IStateBuilder<T, TParent> Event(string identifier, Action<T> action);
        IStateBuilder<T, TParent> Event<TEvent>(string identifier, Action<T, TEvent> action) where TEvent : EventArgs;

        /// <summary>
        /// Finishes this state and returns the enclosing builder.
        /// </summary>
        TParent End();
    }
}
