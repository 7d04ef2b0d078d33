using System;
using System.Collections.Generic;

namespace FSM
{
    /// <summary>
    /// A state with its actions (enter, exit, update, conditions, events) and named children. One
    /// child at a time is active; updates and events go down to the deepest active state.
    /// </summary>
    public abstract class AbstractState : IState
    {
        public IState Parent { get; set; }

        private readonly Dictionary<string, IState> children = new Dictionary<string, IState>();
        private IState activeChild;
        // Set while this state is left; a condition's action that leaves it ends its update.
        private bool exited;

        private Action onEnter;
        private Action onExit;
        private Action<float> onUpdate;
        private readonly List<KeyValuePair<Func<bool>, Action>> conditions = new List<KeyValuePair<Func<bool>, Action>>();
        private readonly Dictionary<string, Action<EventArgs>> events = new Dictionary<string, Action<EventArgs>>();

        public void SetEnterAction(Action onEnter)
        {
            this.onEnter = onEnter;
        }

        public void SetExitAction(Action onExit)
        {
            this.onExit = onExit;
        }

        public void SetUpdateAction(Action<float> onUpdate)
        {
            this.onUpdate = onUpdate;
        }

        /// <summary>
        /// The action runs on every update of this state in which the predicate holds.
        /// </summary>
        public void SetCondition(Func<bool> predicate, Action action)
        {
            conditions.Add(new KeyValuePair<Func<bool>, Action>(predicate, action));
        }

        /// <summary>
        /// The action runs when the event reaches this state; its arguments must be a TEvent.
        /// </summary>
        public void SetEvent<TEvent>(string identifier, Action<TEvent> eventTriggeredAction) where TEvent : EventArgs
        {
            events[identifier] = args => eventTriggeredAction((TEvent)args);
        }

        /// <summary>
        /// A child without a name is known by its type's name.
        /// </summary>
        public void AddChild(IState newState)
        {
            AddChild(newState, newState.GetType().Name);
        }

        public void AddChild(IState newState, string stateName)
        {
            children.Add(stateName, newState);
            newState.Parent = this;
        }

        public void ChangeState(string stateName)
        {
            IState newState = children[stateName];
            if (activeChild != null)
            {
                activeChild.Exit();
            }
            activeChild = newState;
            newState.Enter();
        }

        public void Update(float deltaTime)
        {
            if (activeChild != null)
            {
                activeChild.Update(deltaTime);
                return;
            }
            foreach (var condition in conditions.ToArray())
            {
                if (condition.Key())
                {
                    condition.Value();
                    if (exited)
                    {
                        return;
                    }
                }
            }
            if (onUpdate != null)
            {
                onUpdate(deltaTime);
            }
        }

        public void TriggerEvent(string name)
        {
            TriggerEvent(name, EventArgs.Empty);
        }

        public void TriggerEvent(string name, EventArgs eventArgs)
        {
            if (activeChild != null)
            {
                activeChild.TriggerEvent(name, eventArgs);
                return;
            }
            Action<EventArgs> action;
            if (events.TryGetValue(name, out action))
            {
                action(eventArgs);
            }
        }

        public void Enter()
        {
            exited = false;
            if (onEnter != null)
            {
                onEnter();
            }
        }

        /// <summary>
        /// An active child is exited first, so nested states leave from the inside out.
        /// </summary>
        public void Exit()
        {
            if (activeChild != null)
            {
                activeChild.Exit();
                activeChild = null;
            }
            exited = true;
            if (onExit != null)
            {
                onExit();
            }
        }
    }
}
