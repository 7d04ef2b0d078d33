using System;

namespace FSM
{
    /// <summary>
    /// A state of a built machine. The root that StateMachineBuilder.Build returns is one too: it
    /// holds the top-level states and runs the machine.
    /// </summary>
    public interface IState
    {
        /// <summary>
        /// The state this one is a child of; null for the root.
        /// </summary>
        IState Parent { get; set; }

        /// <summary>
        /// Exits the active child (if any), then enters the named child.
        /// </summary>
        void ChangeState(string stateName);

        /// <summary>
        /// Updates the deepest active state: its conditions are checked, then its update action runs.
        /// </summary>
        void Update(float deltaTime);

        /// <summary>
        /// Reaches the deepest active state only; it runs that state's action for the event, if any.
        /// </summary>
        void TriggerEvent(string name);
        void TriggerEvent(string name, EventArgs eventArgs);

        void Enter();
        void Exit();
    }
}
