// Stand-in for Unity's player loop: frames, Time, coroutines, end-of-frame destroys, and scene loading.
// EngineLoop is not Unity's: the host steps it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; protected internal set; }
        internal void Complete() => isDone = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal object mWait;
        internal float mResumeAt;
        internal bool mDone;
    }

    static class Coroutines
    {
        internal static readonly List<Coroutine> sRunning = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
            var co = new Coroutine { mOwner = owner };
            co.mStack.Push(routine);
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.mDone = true;
                return co;
            }
            sRunning.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which) {
            foreach (Coroutine co in sRunning.Where(c => c.mOwner == (object)owner && which(c)).ToList()) {
                co.mDone = true;
                sRunning.Remove(co);
            }
        }

        /// <summary>Whether the coroutine's current wait is over at this point of the frame.</summary>
        internal static bool Ready(Coroutine co, bool endOfFrame) {
            switch (co.mWait) {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.mResumeAt;
                case Coroutine other: return !endOfFrame && other.mDone;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case CustomYieldInstruction c: return !endOfFrame && !c.keepWaiting;
                default: return !endOfFrame;
            }
        }

        internal static void Step(Coroutine co) {
            while (!co.mDone) {
                if (co.mOwner.mDestroyed || co.mOwner.gameObject == null || !co.mOwner.gameObject.activeInHierarchy) { co.mDone = true; break; }
                IEnumerator top = co.mStack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                } catch (Exception e) {
                    Debug.LogException(e);
                    co.mDone = true;
                    break;
                }
                if (!more) {
                    co.mStack.Pop();
                    if (co.mStack.Count == 0) co.mDone = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction)) {
                    co.mStack.Push(nested);
                    continue;
                }
                co.mWait = current;
                if (current is WaitForSeconds w) co.mResumeAt = Time.time + w.mSeconds;
                return;
            }
            sRunning.Remove(co);
        }

        internal static void Resume(bool endOfFrame) {
            foreach (Coroutine co in sRunning.ToList())
                if (!co.mDone && Ready(co, endOfFrame)) Step(co);
        }
    }

    public static class EngineLoop
    {
        internal static readonly List<Object> sDestroyQueue = new List<Object>();
        internal static readonly List<(float, Action)> sDelayed = new List<(float, Action)>();
        static readonly ConcurrentQueue<Action> sPosted = new ConcurrentQueue<Action>();
        static float sFixedAccumulator;
        static string sPendingScene;
        static bool sInFrame;

        /// <summary>Raised once a frame after Update and coroutines (tweens and animators hook here).</summary>
        public static event Action Tick;
        /// <summary>Raised after each FixedUpdate step (2D physics hooks here).</summary>
        public static event Action FixedTick;
        public static bool QuitRequested { get; internal set; }

        /// <summary>Queues an action for the main thread; safe from any thread.</summary>
        public static void Post(Action action) => sPosted.Enqueue(action);

        internal static void RequestScene(string name) {
            // Outside a frame the scene is built at once, and inside one it is built when the
            // frame ends. Unity's LoadScene always takes effect in the next frame.
            if (sInFrame) sPendingScene = name;
            else SceneManagement.SceneManager.Build(name);
        }

        static IEnumerable<MonoBehaviour> Live() => GameObject.sAll.ToList()
            .Where(g => g.activeInHierarchy).SelectMany(g => g.mComponents.OfType<MonoBehaviour>().ToList())
            .Where(m => !m.mDestroyed && m.mEnabled && m.mAwake);

        static void Each(string message) {
            foreach (MonoBehaviour mb in Live().ToList())
                if (!mb.mDestroyed && mb.isActiveAndEnabled) Lifecycle.Call(mb, message);
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Frame(float dt) {
            sInFrame = true;
            Time.deltaTime = dt;
            Time.time += Time.deltaTime;
            while (sPosted.TryDequeue(out Action a)) Safe(a);
            // Objects woken during a Start are started in the same frame, before any Update.
            for (var fresh = Live().Where(m => !m.mStarted).ToList(); fresh.Count > 0; fresh = Live().Where(m => !m.mStarted).ToList())
                foreach (MonoBehaviour mb in fresh) {
                    mb.mStarted = true;
                    Lifecycle.Call(mb, "Start");
                }
            sFixedAccumulator += Time.deltaTime;
            float delta = Time.deltaTime;
            // Catch-up has no limit: a 1 s frame runs 50 FixedUpdate steps at 0.02 s. Unity caps
            // the simulated time per frame with Time.maximumDeltaTime.
            while (sFixedAccumulator >= Time.fixedDeltaTime) {
                sFixedAccumulator -= Time.fixedDeltaTime;
                // Time.time is left at the frame's value during fixed steps, unlike Unity, where
                // it reads Time.fixedTime inside FixedUpdate.
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Safe(() => FixedTick?.Invoke());
                Time.deltaTime = delta;
            }
            foreach (var d in sDelayed.Where(d => d.Item1 <= Time.time).ToList()) { sDelayed.Remove(d); Safe(d.Item2); }
            Each("Update");
            Coroutines.Resume(false);
            Safe(() => Tick?.Invoke());
            Each("LateUpdate");
            Coroutines.Resume(true);
            while (sDestroyQueue.Count > 0) {
                List<Object> queue = sDestroyQueue.ToList();
                sDestroyQueue.Clear();
                foreach (Object o in queue) DestroyNow(o);
            }
            sInFrame = false;
            if (sPendingScene != null) {
                string scene = sPendingScene;
                sPendingScene = null;
                SceneManagement.SceneManager.Build(scene);
            }
        }

        /// <summary>Runs frames of 1/30 s for that much game time.</summary>
        public static void Advance(float seconds) {
            for (float t = 0; t < seconds - 1e-4f; t += 1f / 30f) Frame(1f / 30f);
        }

        static void Safe(Action a) {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void DestroyNow(Object o) {
            if (o == null) return;
            if (o is GameObject go) {
                if (go.activeInHierarchy) Lifecycle.Disable(go);
                DestroyTree(go);
                go.transform.mParent?.mChildren.Remove(go.transform);
            } else if (o is Component c) {
                if (c is MonoBehaviour mb && mb.mAwake) {
                    if (mb.isActiveAndEnabled) Lifecycle.Call(mb, "OnDisable");
                    Coroutines.Stop(mb, r => true);
                    Lifecycle.Call(mb, "OnDestroy");
                }
                c.gameObject.mComponents.Remove(c);
                c.mDestroyed = true;
            } else o.mDestroyed = true;
        }

        static void DestroyTree(GameObject go) {
            foreach (Transform child in go.transform.mChildren.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.mComponents.ToList()) {
                if (c is MonoBehaviour mb && mb.mAwake) {
                    Coroutines.Stop(mb, r => true);
                    Lifecycle.Call(mb, "OnDestroy");
                }
                c.mDestroyed = true;
            }
            go.mDestroyed = true;
            GameObject.sAll.Remove(go);
        }

        /// <summary>Tells every component of every object that the application paused or resumed.</summary>
        public static void Pause(bool paused) {
            foreach (MonoBehaviour mb in Live().ToList()) Lifecycle.Call(mb, "OnApplicationPause", paused, true);
            foreach (MonoBehaviour mb in Live().ToList()) Lifecycle.Call(mb, "OnApplicationFocus", !paused, true);
        }

        /// <summary>Quits: OnApplicationQuit on every component, then PlayerPrefs are saved.</summary>
        public static void Quit() {
            foreach (MonoBehaviour mb in Live().ToList()) Lifecycle.Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        /// <summary>Forgets every object, timer and event (tests start from nothing).</summary>
        public static void Reset() {
            foreach (GameObject go in GameObject.sAll.ToList()) if (go.transform.parent == null) DestroyNow(go);
            GameObject.sAll.Clear();
            Coroutines.sRunning.Clear();
            sDestroyQueue.Clear();
            sDelayed.Clear();
            while (sPosted.TryDequeue(out _)) { }
            sPendingScene = null;
            QuitRequested = false;
            Time.time = 0;
            Resources.sAssets.Clear();
            SceneManagement.SceneManager.sBuilders.Clear();
            SceneManagement.SceneManager.sActive = null;
            PlayerPrefs.Reload();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> sBuilders = new Dictionary<string, Action>();
        internal static string sActive;

        /// <summary>Not Unity's: the host registers how each scene is built.</summary>
        public static void Register(string name, Action build) => sBuilders[name] = build;

        public static Scene GetActiveScene() => new Scene(sActive);
        public static void LoadScene(string name) => EngineLoop.RequestScene(name);

        internal static void Build(string name) {
            if (!sBuilders.TryGetValue(name, out Action build)) {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in GameObject.sAll.ToList())
                if (go.transform.parent == null && !go.mKeep && !go.mDestroyed) EngineLoop.DestroyNow(go);
            sActive = name;
            Debug.Log("Scene loaded: " + name);
            build();
        }
    }
}
