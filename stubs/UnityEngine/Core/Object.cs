// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
// Plain C#: the messages (Awake, OnEnable, Start, Update ...) are found by name, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int sNextId;
        readonly int mId = ++sNextId;
        internal bool mDestroyed;
        public string name { get; set; }

        public override string ToString() => name;
        public override int GetHashCode() => mId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.mDestroyed;
        public static bool operator ==(Object a, Object b) {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) {
            if (IsNull(obj)) return;
            if (t <= 0f) EngineLoop.sDestroyQueue.Add(obj);
            else EngineLoop.sDelayed.Add((Time.time + t, () => Destroy(obj)));
        }
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);

        /// <summary>
        /// Unity acts only on a root GameObject, or on a component of one, and warns otherwise.
        /// This stub instead marks the root of whatever object it is given, so passing a child
        /// keeps its whole hierarchy alive.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target is GameObject g ? g : (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.mKeep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) {
            var found = new List<Object>();
            foreach (GameObject go in GameObject.sAll.ToList()) {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                found.AddRange(go.mComponents.Where(c => type.IsInstanceOfType(c)));
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> sAll = new List<GameObject>();
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mKeep;
        internal string mScene;
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) {
            this.name = name;
            mScene = SceneManagement.SceneManager.sActive;
            sAll.Add(this);
            AttachTransform(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal void AttachTransform(Transform t) {
            t.mGameObject = this;
            mComponents.Insert(0, t);
        }

        public Transform transform => (Transform)mComponents[0];
        public GameObject gameObject => this;
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => !mDestroyed && mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (mActiveSelf == value) return;
            bool was = activeInHierarchy;
            mActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) Lifecycle.Enable(this);
            else if (was && !now) Lifecycle.Disable(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            if (type == typeof(RectTransform)) {
                var old = transform;
                var rt = new RectTransform();
                rt.TakeOver(old);
                mComponents[0] = rt;
                rt.mGameObject = this;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            if (activeInHierarchy) Lifecycle.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => mComponents.FirstOrDefault(c => !c.mDestroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => mComponents.Where(c => !c.mDestroyed && c is T).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => mComponents.Where(c => !c.mDestroyed && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
            var found = new List<Component>();
            Collect(transform, type, includeInactive, found);
            return found.ToArray();
        }
        static void Collect(Transform t, Type type, bool includeInactive, List<Component> found) {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.GetComponents(type));
            foreach (Transform child in t.mChildren.ToList()) Collect(child, type, includeInactive, found);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        /// <summary>
        /// Unlike Unity, which sends no message to an inactive GameObject, this stub delivers the
        /// message whether or not the object is active in the hierarchy.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            bool received = false;
            foreach (Component c in mComponents.ToList())
                if (c is MonoBehaviour && !c.mDestroyed) received |= Lifecycle.Call(c, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// A leading slash is trimmed before the path is compared with the end of each object's
        /// path. So a name such as "/a/b" is not tied to a root object here, as it is in Unity.
        /// </summary>
        public static GameObject Find(string name) {
            foreach (GameObject go in sAll)
                if (go.activeInHierarchy && (go.name == name || go.transform.Path.EndsWith("/" + name.TrimStart('/'))))
                    return go;
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => sAll.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject?.transform;
        public string tag { get => mGameObject.tag; set => mGameObject.tag = value; }
        public new string name { get => mGameObject?.name; set => mGameObject.name = value; }
        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public Component GetComponent(Type type) => mGameObject.GetComponent(type);
        public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => mGameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => mGameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => mGameObject.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => mGameObject.SendMessage(methodName, options);
        public override string ToString() => name + " (" + GetType().Name + ")";
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;
        public bool enabled {
            get => mEnabled;
            set {
                if (mEnabled == value) return;
                mEnabled = value;
                if (mGameObject != null && mGameObject.activeInHierarchy && Lifecycle.IsAwake(this)) {
                    if (value) Lifecycle.Call(this, "OnEnable");
                    else Lifecycle.Call(this, "OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled => mEnabled && mGameObject != null && mGameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwake, mStarted;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            // Unity leaves the name of a newly created instance empty; this stub names it after
            // its type.
            so.name = type.Name;
            Lifecycle.Call(so, "Awake");
            Lifecycle.Call(so, "OnEnable");
            return so;
        }
    }

    /// <summary>Calls the messages of components by name, as Unity does (not Unity's API).</summary>
    public static class Lifecycle
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> sMethods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int args) {
            var key = (type, name, args);
            if (sMethods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return sMethods[key] = m;
        }

        /// <summary>Calls a message on one object; returns whether it has one. Exceptions are logged, as Unity does.</summary>
        public static bool Call(object target, string name, object arg = null, bool withArg = false) {
            MethodInfo m = Find(target.GetType(), name, withArg ? 1 : 0);
            if (m == null && withArg) m = Find(target.GetType(), name, 0);
            if (m == null) return false;
            try {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static bool IsAwake(Component c) => !(c is MonoBehaviour mb) || mb.mAwake;

        internal static void Wake(Component c) {
            if (c is MonoBehaviour mb && !mb.mDestroyed) {
                if (!mb.mAwake) {
                    mb.mAwake = true;
                    Call(mb, "Awake");
                }
                if (mb.mEnabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
            }
        }

        internal static void Enable(GameObject go) {
            foreach (Component c in go.mComponents.ToList()) {
                if (!go.activeInHierarchy) return;
                Wake(c);
            }
            foreach (Transform child in go.transform.mChildren.ToList())
                if (child.gameObject.mActiveSelf && go.activeInHierarchy) Enable(child.gameObject);
        }

        internal static void Disable(GameObject go) {
            foreach (Transform child in go.transform.mChildren.ToList())
                if (child.gameObject.mActiveSelf) Disable(child.gameObject);
            foreach (Component c in go.mComponents.ToList())
                if (c is MonoBehaviour mb && mb.mAwake && mb.mEnabled) {
                    Coroutines.Stop(mb, r => true);
                    Call(mb, "OnDisable");
                }
        }
    }
}
