// Stand-in for Unity's Animator: keeps its parameters and a current state name. No controller asset runs here:
// the host's rules (AddRule, AddEvent; not Unity's) say which parameter values reach which state and which
// animation events fire while a state lasts. A MonoBehaviour here, so it gets Update and OnDisable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string mName;
        internal AnimatorStateInfo(string name) { mName = name; }
        public bool IsName(string name) => name == mName || name == "Base Layer." + mName;
    }

    public class Animator : MonoBehaviour
    {
        class Rule { public string parameter, state; public object value; }
        class AnimationEvent { public string state, message; public float every; }

        static readonly Dictionary<int, string> sNames = new Dictionary<int, string>();

        Dictionary<string, object> mParameters = new Dictionary<string, object>();
        List<Rule> mRules = new List<Rule>();
        List<AnimationEvent> mEvents = new List<AnimationEvent>();
        string mState;
        float mStateTime;

        /// <summary>Not Unity's: the current state's name ("Default" while no rule holds, and after the object is disabled).</summary>
        public string currentState => mState ?? "Default";

        /// <summary>
        /// Not Unity's: the controller's transitions. The current state is that of the first rule (in the order
        /// added) whose parameter holds its value, else "Default"; e.g. AddRule("Close", true, "End").
        /// </summary>
        public void AddRule(string parameter, object value, string state) {
            mRules.Add(new Rule { parameter = parameter, value = value, state = state });
            Evaluate();
        }

        /// <summary>
        /// Not Unity's: an animation event. While in state, the object gets SendMessage(message) every
        /// everySeconds of game time, e.g. AddEvent("Shoot", "SpawnBullet", 0.5f).
        /// </summary>
        public void AddEvent(string state, string message, float everySeconds) =>
            mEvents.Add(new AnimationEvent { state = state, message = message, every = everySeconds });

        public static int StringToHash(string name) {
            unchecked {
                int hash = (int)2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                lock (sNames) sNames[hash] = name;
                return hash;
            }
        }
        static string NameOf(int id) { lock (sNames) return sNames.TryGetValue(id, out string n) ? n : id.ToString(); }

        public void SetBool(string name, bool value) => Set(name, value);
        public void SetBool(int id, bool value) => Set(NameOf(id), value);
        public bool GetBool(int id) => Get(NameOf(id)) is bool b && b;
        public void SetInteger(string name, int value) => Set(name, value);
        public int GetInteger(string name) => Get(name) is int i ? i : 0;
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(currentState);

        object Get(string name) => mParameters.TryGetValue(name, out object v) ? v : null;

        void Set(string name, object value) {
            mParameters[name] = value;
            Evaluate();
        }

        static bool Same(object a, object b) =>
            a is bool || b is bool ? Equals(a, b) : Convert.ToDouble(a) == Convert.ToDouble(b);

        void Evaluate() {
            string next = "Default";
            foreach (Rule r in mRules)
                // An unset parameter holds its default, false or 0, as in Unity.
                if (Same(Get(r.parameter) ?? (r.value is bool ? (object)false : 0), r.value)) { next = r.state; break; }
            if (next != currentState) {
                mState = next;
                mStateTime = 0;
            }
        }

        void Update() {
            string state = currentState;
            float before = mStateTime;
            mStateTime += Time.deltaTime;
            foreach (AnimationEvent e in mEvents.ToArray()) {
                if (e.state != state || e.every <= 0) continue;
                for (int n = (int)(mStateTime / e.every) - (int)(before / e.every); n > 0 && currentState == state; n--)
                    gameObject.SendMessage(e.message, null, SendMessageOptions.DontRequireReceiver);
            }
        }

        // As Unity: a disabled animator forgets its parameters and goes back to its default state.
        void OnDisable() {
            mParameters.Clear();
            mState = null;
            mStateTime = 0;
        }
    }
}
