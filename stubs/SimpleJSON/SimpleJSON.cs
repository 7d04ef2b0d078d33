// Stand-in for the SimpleJSON library: a small JSON tree (object, array, string, number, bool, null)
// with a parser (JSON.Parse), lazy creation of missing keys on assignment, and a compact writer (ToString).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode : IEnumerable<JSONNode>
    {
        // Puts a replacement for this node where the node was found (set by the container that returned it).
        internal Action<JSONNode> mSetter;

        protected void Replace(JSONNode node)
        {
            if (mSetter == null)
                throw new InvalidOperationException("this JSON node is not inside an object or array");
            mSetter(node);
        }

        // On a value that is not a container, children read as missing and cannot be written.
        public virtual JSONNode this[string key] {
            // Reading a key of a string, number, bool or null gives a lazy node in this stub;
            // SimpleJSON's base indexer returns null, so a chained read such as n["a"]["b"] throws
            // there but not here.
            get => new JSONLazy();
            // Assigning a child here throws, while SimpleJSON's base setters ignore the value; Add
            // below throws for the same reason, where SimpleJSON's base Add does nothing.
            set => throw new InvalidOperationException("not a JSON object");
        }
        public virtual JSONNode this[int index] {
            get => new JSONLazy();
            set => throw new InvalidOperationException("not a JSON array");
        }
        public virtual int Count => 0;
        public virtual IEnumerable<JSONNode> Children => new JSONNode[0];
        public void Add(JSONNode item) => Add(null, item);
        public virtual void Add(string key, JSONNode item) => throw new InvalidOperationException("not a JSON object or array");

        public virtual string Value { get => ""; set => Replace(new JSONString(value)); }
        public virtual double AsDouble {
            get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; }
            set => Replace(new JSONNumber(value));
        }
        public float AsFloat { get => (float)AsDouble; set => AsDouble = FromFloat(value); }
        public int AsInt { get => (int)AsLong; set => AsDouble = value; }
        public long AsLong {
            get { long l; return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : (long)AsDouble; }
            set => AsDouble = value;
        }
        public virtual bool AsBool {
            get { bool b; return bool.TryParse(Value, out b) ? b : AsDouble != 0; }
            set => Replace(new JSONBool(value));
        }
        // A float keeps its short decimal form (0.1f writes 0.1, not 0.100000001490116).
        private static double FromFloat(float f) =>
            double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        public virtual JSONArray AsArray => this as JSONArray;

        public IEnumerator<JSONNode> GetEnumerator() => Children.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }
        internal abstract void Write(StringBuilder sb);

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s) {
                int simple = "\"\\\n\r\t\b\f".IndexOf(c);
                if (simple >= 0) sb.Append('\\').Append("\"\\nrtbf"[simple]);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            sb.Append('"');
        }

        public static implicit operator JSONNode(string s) => s == null ? new JSONNull() : new JSONString(s);
        public static implicit operator string(JSONNode n) => IsNull(n) ? null : n.Value;
        public static implicit operator JSONNode(int v) => new JSONNumber(v);
        public static implicit operator JSONNode(long v) => new JSONNumber(v);
        public static implicit operator JSONNode(float v) => new JSONNumber(FromFloat(v));
        public static implicit operator JSONNode(double v) => new JSONNumber(v);
        public static implicit operator JSONNode(bool v) => new JSONBool(v);

        // A missing key (lazy node) and a JSON null compare equal to null.
        public static bool operator ==(JSONNode a, object b) => ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        private static bool IsNull(object o) => o is null || o is JSONNull || (o is JSONLazy lazy && lazy.mMade is null);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class JSONClass : JSONNode
    {
        private readonly Dictionary<string, JSONNode> mDict = new Dictionary<string, JSONNode>();
        private readonly List<string> mOrder = new List<string>();

        public override JSONNode this[string key] {
            get {
                JSONNode n;
                if (!mDict.TryGetValue(key, out n))
                    n = new JSONLazy();
                n.mSetter = v => this[key] = v;
                return n;
            }
            set {
                if (!mDict.ContainsKey(key)) mOrder.Add(key);
                mDict[key] = value ?? new JSONNull();
            }
        }
        public override int Count => mOrder.Count;
        public override IEnumerable<JSONNode> Children {
            // Enumerates a copy of the keys, so the object can be changed inside a foreach;
            // SimpleJSON enumerates its dictionary directly, so the same change throws
            // InvalidOperationException there.
            get { foreach (string k in mOrder.ToArray()) yield return mDict[k]; }
        }
        public override void Add(string key, JSONNode item) => this[key ?? Guid.NewGuid().ToString()] = item;
        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < mOrder.Count; i++) {
                if (i > 0) sb.Append(',');
                WriteString(sb, mOrder[i]);
                sb.Append(':');
                mDict[mOrder[i]].Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> mList = new List<JSONNode>();

        public override JSONNode this[int index] {
            get {
                if (index < 0 || index >= mList.Count) return new JSONLazy { mSetter = v => Add(v) };
                JSONNode n = mList[index];
                n.mSetter = v => mList[index] = v;
                return n;
            }
            set {
                if (index < 0 || index >= mList.Count) Add(value);
                else mList[index] = value ?? new JSONNull();
            }
        }
        public override JSONNode this[string key] {
            get => new JSONLazy { mSetter = v => Add(v) };
            set => Add(value);
        }
        public override int Count => mList.Count;
        public override IEnumerable<JSONNode> Children => mList.ToArray();
        public override void Add(string key, JSONNode item) => mList.Add(item ?? new JSONNull());
        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < mList.Count; i++) {
                if (i > 0) sb.Append(',');
                mList[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONString : JSONNode
    {
        private readonly string mValue;
        public JSONString(string value) { mValue = value ?? ""; }
        /// <summary>
        /// Setting Value swaps in a new node through the container's setter, so it throws on a node
        /// not reached through an object or array; SimpleJSON's JSONString changes its own text in
        /// place.
        /// </summary>
        public override string Value { get => mValue; set => Replace(new JSONString(value)); }
        internal override void Write(StringBuilder sb) => WriteString(sb, mValue);
    }

    public class JSONNumber : JSONNode
    {
        private readonly double mValue;
        public JSONNumber(double value) { mValue = value; }
        public override string Value {
            get => mValue.ToString("R", CultureInfo.InvariantCulture);
            // Writing text to a number turns it into a JSONString in this stub; SimpleJSON's
            // JSONNumber parses the text and stays a number, keeping its old value when parsing
            // fails.
            set => Replace(new JSONString(value));
        }
        public override double AsDouble { get => mValue; set => Replace(new JSONNumber(value)); }
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONBool : JSONNode
    {
        private readonly bool mValue;
        public JSONBool(bool value) { mValue = value; }
        public override string Value { get => mValue ? "true" : "false"; set => Replace(new JSONString(value)); }
        public override bool AsBool { get => mValue; set => Replace(new JSONBool(value)); }
        public override double AsDouble { get => mValue ? 1 : 0; set => Replace(new JSONNumber(value)); }
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONNull : JSONNode
    {
        internal override void Write(StringBuilder sb) => sb.Append("null");
    }

    // What a missing key gives: reads as empty; assigning to it (or through it) creates it in its container.
    internal class JSONLazy : JSONNode
    {
        internal JSONNode mMade;

        private JSONNode Make(JSONNode node)
        {
            if (mMade is null) {
                mMade = node;
                Replace(node);
            }
            return mMade;
        }
        public override JSONNode this[string key] {
            get => mMade is not null ? mMade[key] : new JSONLazy { mSetter = v => Make(new JSONClass())[key] = v };
            set => Make(new JSONClass())[key] = value;
        }
        public override JSONNode this[int index] {
            get => mMade is not null ? mMade[index] : new JSONLazy { mSetter = v => Make(new JSONArray()).Add(v) };
            set => Make(new JSONArray())[index] = value;
        }
        public override int Count => mMade is not null ? mMade.Count : 0;
        public override IEnumerable<JSONNode> Children => mMade is not null ? mMade.Children : base.Children;
        public override void Add(string key, JSONNode item) =>
            Make(key == null ? new JSONArray() : new JSONClass()).Add(key, item);
        public override JSONArray AsArray => Make(new JSONArray()) as JSONArray;
        internal override void Write(StringBuilder sb)
        {
            if (mMade is not null) mMade.Write(sb);
            else sb.Append("null");
        }
    }

    public static class JSON
    {
        // Parses JSON text into a tree; null for empty text; FormatException for malformed text.
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            int pos = 0;
            JSONNode node = ReadValue(text, ref pos);
            SkipSpace(text, ref pos);
            if (pos != text.Length) throw Error(text, pos);
            return node;
        }

        private static Exception Error(string s, int pos) =>
            new FormatException("bad JSON at " + pos + ": " + s.Substring(0, Math.Min(s.Length, 200)));

        private static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        private static void Expect(string s, ref int pos, char c)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != c) throw Error(s, pos);
            pos++;
        }

        private static JSONNode ReadValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length) throw Error(s, pos);
            char c = s[pos];
            if (c == '{') {
                JSONClass obj = new JSONClass();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                while (true) {
                    SkipSpace(s, ref pos);
                    if (pos >= s.Length || s[pos] != '"') throw Error(s, pos);
                    string key = ReadString(s, ref pos);
                    Expect(s, ref pos, ':');
                    obj[key] = ReadValue(s, ref pos);
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, '}');
                    return obj;
                }
            }
            if (c == '[') {
                JSONArray arr = new JSONArray();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                while (true) {
                    arr.Add(ReadValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, ']');
                    return arr;
                }
            }
            if (c == '"') return new JSONString(ReadString(s, ref pos));
            foreach (string word in new[] { "true", "false", "null" }) {
                if (string.CompareOrdinal(s, pos, word, 0, word.Length) == 0) {
                    pos += word.Length;
                    return word == "null" ? (JSONNode)new JSONNull() : new JSONBool(word == "true");
                }
            }
            int start = pos;
            while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
            double d;
            if (!double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw Error(s, start);
            return new JSONNumber(d);
        }

        private static string ReadString(string s, ref int pos)
        {
            StringBuilder sb = new StringBuilder();
            pos++;
            while (pos < s.Length) {
                char c = s[pos++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (pos >= s.Length) break;
                char e = s[pos++];
                int simple = "nrtbf".IndexOf(e);
                if (simple >= 0) sb.Append("\n\r\t\b\f"[simple]);
                else if (e != 'u') sb.Append(e);
                else {
                    if (pos + 4 > s.Length) throw Error(s, pos);
                    sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
                    pos += 4;
                }
            }
            throw Error(s, pos);
        }
    }
}
