/*
 * Builds a tree of states through chained calls. Each StateBuilder creates its T in its
 * constructor and at once adds it as a child of the parent state. Enter, Exit, Update, Condition
 * and Event wrap the caller's callbacks in closures over that typed instance and return the same
 * builder. State opens a nested builder whose End returns to this one. StateMachineBuilder owns
 * the root State that top-level states hang from, and Build hands that root back.
 */
using System;

namespace FSM
{
    /// <summary>
    /// Empty concrete state used by the overloads that take only a name, so a child needs no custom
    /// type.
    /// </summary>
    public class State : AbstractState
    {
    }

    /// <summary>
    /// TParent is the exact type End returns, so after closing a nested state the chain keeps the
    /// enclosing builder's full type.
    /// </summary>
    public class StateBuilder<T, TParent> : IStateBuilder<T, TParent> where T : AbstractState, new()
    {
        private readonly TParent parentBuilder;
        /// <summary>
        /// Created once in the constructor, so every call on this builder configures the same
        /// instance.
        /// </summary>
        private T state;

        public StateBuilder(TParent parentBuilder, AbstractState parentState)
        {
            this.parentBuilder = parentBuilder;
            state = new T();
            // The state is attached as soon as the builder exists, even if no other method is ever
            // called on it.
            parentState.AddChild(state);
        }

        public StateBuilder(TParent parentBuilder, AbstractState parentState, string name)
        {
            this.parentBuilder = parentBuilder;
            state = new T();
            parentState.AddChild(state, name);
        }

        #region State

        public IStateBuilder<NewStateT, IStateBuilder<T, TParent>> State<NewStateT>() where NewStateT : AbstractState, new()
        {
            // The nested builder's parent is this builder, so root.State<A>().State<B>().End()
            // returns to A's builder and A remains B's parent state.
            return new StateBuilder<NewStateT, IStateBuilder<T, TParent>>(this, state);
        }

        public IStateBuilder<NewStateT, IStateBuilder<T, TParent>> State<NewStateT>(string name) where NewStateT : AbstractState, new()
        {
            return new StateBuilder<NewStateT, IStateBuilder<T, TParent>>(this, state, name);
        }

        public IStateBuilder<State, IStateBuilder<T, TParent>> State(string name)
        {
            return new StateBuilder<State, IStateBuilder<T, TParent>>(this, state, name);
        }

        #endregion

        #region Enter

        public IStateBuilder<T, TParent> Enter(Action<T> onEnter)
        {
            // The closure captures the typed state, so the callback receives T rather than the
            // base AbstractState.
            state.SetEnterAction(() => onEnter(state));
            return this;
        }

        #endregion

        #region Exit

        public IStateBuilder<T, TParent> Exit(Action<T> onExit)
        {
            state.SetExitAction(() => onExit(state));
            return this;
        }

        #endregion

        #region Update

        public IStateBuilder<T, TParent> Update(Action<T, float> onUpdate)
        {
            // The frame delta passed in by the state is forwarded unchanged as the callback's
            // float argument.
            state.SetUpdateAction(dt => onUpdate(state, dt));
            return this;
        }

        #endregion

        #region Condition

        public IStateBuilder<T, TParent> Condition(Func<bool> predicate, Action<T> action)
        {
            state.SetCondition(predicate, () => action(state));
            return this;
        }

        #endregion

        #region Event

        public IStateBuilder<T, TParent> Event(string identifier, Action<T> action)
        {
            // Registers with EventArgs as the event type and discards the event's arguments before
            // calling the action.
            state.SetEvent<EventArgs>(identifier, _ => action(state));
            return this;
        }

        public IStateBuilder<T, TParent> Event<TEvent>(string identifier, Action<T, TEvent> action) where TEvent : EventArgs
        {
            state.SetEvent<TEvent>(identifier, args => action(state, args));
            return this;
        }

        #endregion

        /// <summary>
        /// For a top-level state this returns the StateMachineBuilder, so more top-level states or
        /// Build can follow.
        /// </summary>
        public TParent End()
        {
            return parentBuilder;
        }
    }

    public class StateMachineBuilder
    {
        private readonly State rootState;

        public StateMachineBuilder()
        {
            rootState = new State();
        }

        public IStateBuilder<T, StateMachineBuilder> State<T>() where T : AbstractState, new()
        {
            return new StateBuilder<T, StateMachineBuilder>(this, rootState);
        }

        public IStateBuilder<T, StateMachineBuilder> State<T>(string stateName) where T : AbstractState, new()
        {
            return new StateBuilder<T, StateMachineBuilder>(this, rootState, stateName);
        }

        public IStateBuilder<State, StateMachineBuilder> State(string stateName)
        {
            return new StateBuilder<State, StateMachineBuilder>(this, rootState, stateName);
        }

        /// <summary>
        /// Returns the same root every time; State calls made after Build still add children to it.
        /// </summary>
        public IState Build()
        {
            return rootState;
        }
    }
}
