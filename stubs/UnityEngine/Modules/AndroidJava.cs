// Stand-in for Unity's Android Java bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaRunnable): no Java
// runs here; the device's answers are plain, and what a device would show is printed through Settings.Output.
//   UnityPlayer.currentActivity: an activity object. runOnUiThread(runnable): prints "DEVICE: runOnUiThread" and runs it at once (main thread).
//   getUserLanguage: Settings.Language. getRoomInviteCode: Settings.InviteCode.
//   Toast.makeText(activity, text, length).show(): prints "TOAST: <text>".
//   Intent (setAction, setType, putExtra, Intent.createChooser) and activity.startActivity(intent): prints
//   "INTENT: <action> type=<type> <extra>=<value> ... (chooser: <title>)".
//   TextLib.createTextBitmap(objectName, requestId, keys, values, fontSizes): on the next frame,
//   GameObject.Find(objectName).SendMessage("handleImage", json) with json = {"id", "width", "height", "file": "",
//   "meta": {key: {"x", "y", "width", "height"}}}: a blank bitmap (no file) with one row per distinct key,
//   sized from its value's length and font size (width = length * size * 0.6, height = size * 1.25, x = 0,
//   y = the rows above).
//   Any other call prints "DEVICE: <method>(<args>)" and answers nothing (null, 0, false).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        static readonly AndroidJavaObject sActivity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");

        readonly string mClass;
        // What the plain device keeps in an object: an intent's action, type and extras, a chooser's intent
        // and title, a toast's text.
        string mAction, mType, mText;
        AndroidJavaObject mIntent;
        readonly List<string> mExtras = new List<string>();

        public AndroidJavaObject(string className, params object[] args) { mClass = className; }

        public void Call(string methodName, params object[] args) => Answer(methodName, args);
        public T Call<T>(string methodName, params object[] args) => As<T>(Answer(methodName, args));
        public void CallStatic(string methodName, params object[] args) => Answer(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => As<T>(Answer(methodName, args));
        public T GetStatic<T>(string fieldName) => As<T>(Static(fieldName));
        public override string ToString() => mClass;

        static T As<T>(object value) =>
            value is T t ? t : value == null ? default : (T)Convert.ChangeType(value, typeof(T));

        object Static(string field) {
            if (field == "currentActivity") return sActivity;
            if (field.StartsWith("ACTION_")) return "android.intent.action." + field.Substring(7);
            if (field.StartsWith("EXTRA_")) return "android.intent.extra." + field.Substring(6);
            if (field == "LENGTH_SHORT") return 0;
            Settings.Output("DEVICE: " + mClass + "." + field);
            return null;
        }

        object Answer(string method, object[] args) {
            switch (method) {
                case "runOnUiThread": Settings.Output("DEVICE: runOnUiThread"); ((AndroidJavaRunnable)args[0])(); return null;
                case "getUserLanguage": return Settings.Language;
                case "getRoomInviteCode": return Settings.InviteCode;
                case "setAction": mAction = (string)args[0]; return this;
                case "setType": mType = (string)args[0]; return this;
                case "putExtra": mExtras.Add(args[0] + "=" + Show(args[1])); return this;
                case "createChooser":
                    return new AndroidJavaObject("android.content.Intent") { mIntent = (AndroidJavaObject)args[0], mText = Show(args[1]) };
                case "startActivity": Settings.Output("INTENT: " + ((AndroidJavaObject)args[0]).Describe()); return null;
                case "makeText": return new AndroidJavaObject(mClass) { mText = Show(args[1]) };
                case "show" when mClass == "android.widget.Toast": Settings.Output("TOAST: " + mText); return null;
                case "createTextBitmap": TextBitmap((string)args[0], Convert.ToInt32(args[1]), (string[])args[2], (string[])args[3], (int[])args[4]); return null;
            }
            Settings.Output("DEVICE: " + method + "(" + string.Join(", ", args.Select(Show)) + ")");
            return null;
        }

        string Describe() {
            if (mIntent != null) return mIntent.Describe() + " (chooser: " + mText + ")";
            return (mAction ?? "no action") + (mType != null ? " type=" + mType : "") + string.Concat(mExtras.Select(e => " " + e));
        }

        static string Show(object value) =>
            value is Array a ? "[" + string.Join(", ", a.Cast<object>().Select(Show)) + "]" : value?.ToString() ?? "null";

        static void TextBitmap(string objectName, int requestId, string[] keys, string[] values, int[] sizes) {
            var meta = new List<string>();
            var seen = new HashSet<string>();
            int width = 1, height = 0;
            for (int i = 0; i < keys.Length; i++) {
                if (!seen.Add(keys[i])) continue;
                int size = sizes[i] > 0 ? sizes[i] : 30;
                int w = Math.Max(1, (int)Math.Ceiling((values[i] ?? "").Length * size * 0.6));
                int h = (int)Math.Ceiling(size * 1.25);
                meta.Add(Quote(keys[i]) + ":{\"x\":0,\"y\":" + height + ",\"width\":" + w + ",\"height\":" + h + "}");
                width = Math.Max(width, w);
                height += h;
            }
            height = Math.Max(1, height);
            string answer = "{\"id\":" + requestId + ",\"width\":" + width + ",\"height\":" + height
                + ",\"file\":\"\",\"meta\":{" + string.Join(",", meta) + "}}";
            Settings.Output("DEVICE: createTextBitmap(" + meta.Count + " strings) -> " + width + "x" + height + " bitmap");
            EngineLoop.Post(() => {
                GameObject target = GameObject.Find(objectName);
                if (target != null) target.SendMessage("handleImage", answer);
                else Settings.Output("DEVICE: no object " + objectName + " for the text bitmap");
            });
        }

        static string Quote(string s) {
            var sb = new StringBuilder("\"");
            foreach (char c in s ?? "") {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
