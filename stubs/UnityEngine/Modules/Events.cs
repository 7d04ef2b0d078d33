// Stand-in for UnityEngine.Events: UnityAction and UnityEvent (listeners added at run time, called in order).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase<TAction> where TAction : System.Delegate
    {
        List<TAction> mCalls = new List<TAction>();

        public void AddListener(TAction call) => mCalls.Add(call);
        public void RemoveAllListeners() => mCalls.Clear();
        // A copy, so a listener may add or remove listeners while the event runs.
        protected TAction[] Calls => mCalls.ToArray();
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (UnityAction call in Calls) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Calls) call(arg0); }
    }
}
