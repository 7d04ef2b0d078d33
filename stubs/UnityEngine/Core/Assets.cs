// Stand-in for Unity's assets and data: Sprite, Texture2D, Material, Font, Resources, PlayerPrefs, JsonUtility.
// Resources answers what the host registered; PlayerPrefs persist to a JSON file in Settings.DataFolder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }

        /// <summary>Reads a PNG's size from its header; other bytes leave the texture as it is.</summary>
        public bool LoadImage(byte[] data) {
            // Only a PNG header is read here: no pixels are decoded, and JPG data, which Unity
            // also loads, gives false. Width and height come from the big-endian IHDR fields at
            // bytes 16 to 23.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
        /// <summary>
        /// Does nothing here, whereas Unity's Apply uploads pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is ignored here, while Unity keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };

        /// <summary>Not Unity's: a blank placeholder sprite (missing art) that keeps its name.</summary>
        public static Sprite Blank(string name) {
            var tex = new Texture2D(4, 4) { name = name };
            return new Sprite { texture = tex, rect = new Rect(0, 0, 4, 4), name = name };
        }
    }

    public class Material : Object
    {
        public int renderQueue { get; set; } = 2000;
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> sAssets = new Dictionary<string, Object>();

        /// <summary>Not Unity's: the host registers what Load answers (prefabs, fonts ...).</summary>
        public static void Register(string path, Object asset) => sAssets[path] = asset;
        public static Object Load(string path) => sAssets.TryGetValue(path, out Object o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        /// <summary>
        /// Only components of objects in GameObject.sAll are searched, so asking for GameObject
        /// itself finds nothing. Unity also returns GameObjects and loaded assets.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            GameObject.sAll.ToList().SelectMany(g => g.mComponents.OfType<T>()).ToArray();
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> sValues;
        static string FilePath => Path.Combine(Settings.DataFolder, "playerprefs.json");

        static Dictionary<string, JsonElement> Values {
            get {
                if (sValues == null) {
                    sValues = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return sValues;
            }
        }

        /// <summary>Not Unity's: drops what is in memory, so the next read loads the file again.</summary>
        public static void Reload() => sValues = null;

        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, object value) {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static void Save() {
            if (sValues == null) return;
            Directory.CreateDirectory(Settings.DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(sValues));
        }
    }

    /// <summary>Maps public and [SerializeField] fields to JSON and back, as Unity's JsonUtility does.</summary>
    public static class JsonUtility
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static IEnumerable<FieldInfo> Serialized(Type t) => t.GetFields(Fields)
            .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null));

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(ToTree(obj));

        static object ToTree(object value) {
            switch (value) {
                case null: return null;
                case string s: return s;
                case bool _: return value;
                case Enum e: return Convert.ToInt32(e);
                case IList list: return list.Cast<object>().Select(ToTree).ToList();
            }
            if (value.GetType().IsPrimitive || value is decimal) return value;
            var d = new Dictionary<string, object>();
            foreach (FieldInfo f in Serialized(value.GetType())) d[f.Name] = ToTree(f.GetValue(value));
            return d;
        }

        public static T FromJson<T>(string json) {
            using JsonDocument doc = JsonDocument.Parse(json);
            return (T)Read(doc.RootElement, typeof(T), null);
        }

        static void Fill(JsonElement e, object obj) {
            foreach (FieldInfo f in Serialized(obj.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(obj, Read(v, f.FieldType, f.GetValue(obj)));
        }

        static object Read(JsonElement v, Type type, object current) {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
            if (type == typeof(bool)) return v.ValueKind == JsonValueKind.True;
            if (type.IsEnum) return Enum.ToObject(type, v.GetInt32());
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(v.GetDouble(), type);
            if (type.IsArray) {
                Type el = type.GetElementType();
                var items = v.EnumerateArray().Select(x => Read(x, el, null)).ToArray();
                Array arr = Array.CreateInstance(el, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (typeof(IList).IsAssignableFrom(type)) {
                var list = (IList)Activator.CreateInstance(type);
                Type el = type.GetGenericArguments()[0];
                foreach (JsonElement x in v.EnumerateArray()) list.Add(Read(x, el, null));
                return list;
            }
            object obj = current ?? Activator.CreateInstance(type, true);
            Fill(v, obj);
            return obj;
        }
    }
}
