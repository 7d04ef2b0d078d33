// Stand-in for Unity's Transform and RectTransform, and for Instantiate's copying of a hierarchy.
// Positions are plain: a child's position is its parent's position plus its local position.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal void TakeOver(Transform old) {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            mParent = old.mParent;
            if (mParent != null) mParent.mChildren[mParent.mChildren.IndexOf(old)] = this;
            foreach (Transform c in old.mChildren) { c.mParent = this; mChildren.Add(c); }
        }

        public Vector3 position {
            // Unity also applies the parent's rotation and scale to the local position. This stub
            // only adds positions, so a rotated or scaled parent gives other world positions than
            // Unity would.
            get => mParent == null ? localPosition : mParent.position + localPosition;
            set => localPosition = mParent == null ? value : value - mParent.position;
        }
        public Quaternion rotation {
            get => mParent == null ? localRotation : mParent.rotation * localRotation;
            set => localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Transform parent { get => mParent; set => SetParent(value, true); }
        public Transform root => mParent == null ? this : mParent.root;
        public int childCount => mChildren.Count;
        public Transform GetChild(int index) => mChildren[index];
        internal string Path => mParent == null ? "/" + name : mParent.Path + "/" + name;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) {
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position;
            mParent?.mChildren.Remove(this);
            mParent = p;
            p?.mChildren.Add(this);
            // Only the world position is kept. Unity keeps world rotation and scale as well when
            // worldPositionStays is true, but here localRotation and localScale stay as they were.
            if (worldPositionStays) position = pos;
            if (p != null) gameObject.mScene = p.gameObject.mScene;
            bool now = gameObject.activeInHierarchy;
            if (!was && now) Lifecycle.Enable(gameObject);
            else if (was && !now) Lifecycle.Disable(gameObject);
        }

        public Transform Find(string path) {
            Transform t = this;
            foreach (string part in path.Split('/')) {
                t = t.mChildren.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetAsLastSibling() { if (mParent != null) { mParent.mChildren.Remove(this); mParent.mChildren.Add(this); } }
        public void SetAsFirstSibling() { if (mParent != null) { mParent.mChildren.Remove(this); mParent.mChildren.Insert(0, this); } }

        public void Rotate(float x, float y, float z) => localRotation *= Quaternion.Euler(x, y, z);

        public IEnumerator GetEnumerator() => mChildren.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        /// <summary>The pivot is the centre.</summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    /// <summary>Instantiate: copies a hierarchy with its components, pointing references inside it at the copies.</summary>
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldStays) {
            if (original is ScriptableObject so) {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>(), false);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = Shell(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map, true);
            foreach (var pair in map.ToList())
                if (pair.Key is Transform t) {
                    var ct = (Transform)pair.Value;
                    ct.localPosition = t.localPosition; ct.localRotation = t.localRotation; ct.localScale = t.localScale;
                    if (t is RectTransform rt && ct is RectTransform crt) crt.sizeDelta = rt.sizeDelta;
                }
            Vector3 world = source.transform.position;
            root.transform.mParent = parent;
            parent?.mChildren.Add(root.transform);
            if (parent != null) Retag(root.transform, parent.gameObject.mScene);
            if (worldStays) root.transform.position = world;
            Activate(root);
            return map[original];
        }

        static void Retag(Transform t, string scene) {
            t.gameObject.mScene = scene;
            foreach (Transform c in t.mChildren) Retag(c, scene);
        }

        static void Activate(GameObject root) {
            root.mActiveSelf = !root.mActiveSelf;
            root.SetActive(!root.mActiveSelf);
        }

        static GameObject Shell(GameObject source, Dictionary<Object, Object> map) {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.mActiveSelf = source.mActiveSelf;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.mComponents.Skip(1)) {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.mGameObject = go;
                go.mComponents.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.mChildren) {
                GameObject cc = Shell(child.gameObject, map);
                cc.transform.mParent = go.transform;
                go.transform.mChildren.Add(cc.transform);
            }
            return go;
        }

        static bool Serialized(FieldInfo f, bool engine) {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return engine && typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly;
            return engine || f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool component) {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (Serialized(f, engine)) f.SetValue(to, Copy(f.GetValue(from), map));
            }
            if (from is Behaviour b) ((Behaviour)to).mEnabled = b.mEnabled;
        }

        static object Copy(object value, Dictionary<Object, Object> map) {
            switch (value) {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Delegate d when d.Target is Object o && map.TryGetValue(o, out Object target):
                    return Delegate.CreateDelegate(d.GetType(), target, d.Method);
                case Delegate _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(Copy(item, map));
                    return newList;
                // Unity does not serialize dictionaries, so its clone holds only what the field
                // initializer made. This stub copies the entries into a new dictionary instead.
                case IDictionary dict:
                    var newDict = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in dict) newDict[e.Key] = Copy(e.Value, map);
                    return newDict;
            }
            Type type = value.GetType();
            // A struct is returned as is, so any Object references inside it still point at the
            // original hierarchy. Unity remaps such references in serialized structs to the
            // copies.
            if (type.IsValueType) return value;
            if (type.IsSerializable || type.Assembly == typeof(Object).Assembly) {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                        if (!f.IsStatic) f.SetValue(copy, Copy(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
