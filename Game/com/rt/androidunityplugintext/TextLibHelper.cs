using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.rt.androidunityplugintext
{
    /// <summary>
    /// The C# side of the device's text plugin, which draws strings into one bitmap.
    /// Protocol with the device:
    ///   request: new AndroidJavaClass("com.rt.androidunityplugintext.TextLib")
    ///            .CallStatic("createTextBitmap", objectName, requestId, keys, values, fontSizes)
    ///            (string, int, string[], string[], int[]; values[i] is drawn at fontSizes[i] for keys[i]).
    ///   answer:  GameObject.Find(objectName).SendMessage("handleImage", json), at once or later, where
    ///            json is {"id": requestId, "width": w, "height": h, "file": png path or "",
    ///                     "meta": {key: {"x": x, "y": y, "width": w, "height": h}, ...}}
    ///            with one rectangle per key inside the bitmap. The helper reads the PNG the device
    ///            wrote at "file"; with no file it uses a blank w x h texture.
    /// A request whose keys are not its own texts is the localized table: its bitmap is kept as the
    /// static one (tex, staticTextBitmapMeta). Every answer raises textBitmapCreated.
    /// </summary>
    public class TextLibHelper : MonoBehaviour
    {
        private const string PLUGIN_OBJECT_NAME = "TextLibHelper";
        private const string PLUGIN_CLASS = "com.rt.androidunityplugintext.TextLib";

        public static TextLibHelper instance;
        public static event Action<Texture2D, Dictionary<string, object>> textBitmapCreated;

        public bool isTextureLoaded;
        public Texture2D tex;
        public Dictionary<string, object> staticTextBitmapMeta;

        private int mLastRequestId;
        private readonly HashSet<int> mStaticRequests = new HashSet<int>();

        /// <summary>
        /// The helper, made on first use on its own object kept across scenes.
        /// </summary>
        public static TextLibHelper getInstance()
        {
            if (instance == null)
            {
                GameObject pluginObject = new GameObject(PLUGIN_OBJECT_NAME);
                DontDestroyOnLoad(pluginObject);
                instance = pluginObject.AddComponent<TextLibHelper>();
            }
            return instance;
        }

        public void createTextBitmap(string[] keys, string[] values, int[] sizes)
        {
            int requestId = ++mLastRequestId;
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i] != values[i])
                {
                    mStaticRequests.Add(requestId);
                    break;
                }
            }
            AndroidJavaClass plugin = new AndroidJavaClass(PLUGIN_CLASS);
            plugin.CallStatic("createTextBitmap", gameObject.name, requestId, keys, values, sizes);
        }

        /// <summary>
        /// The device's answer to a request (see above).
        /// </summary>
        public void handleImage(string answerJson)
        {
            Dictionary<string, object> answer = MiniJSON.Json.Deserialize(answerJson, false) as Dictionary<string, object>;
            if (answer == null)
            {
                RTLog.Log("text bitmap answer unreadable: " + answerJson);
                return;
            }
            Texture2D texture = new Texture2D(Convert.ToInt32(answer["width"]), Convert.ToInt32(answer["height"]));
            object file;
            if (answer.TryGetValue("file", out file) && !string.IsNullOrEmpty(file as string))
            {
                texture.LoadImage(File.ReadAllBytes((string)file));
            }
            Dictionary<string, object> meta = answer["meta"] as Dictionary<string, object>;
            if (mStaticRequests.Remove(Convert.ToInt32(answer["id"])))
            {
                tex = texture;
                staticTextBitmapMeta = meta;
                isTextureLoaded = true;
            }
            if (textBitmapCreated != null)
                textBitmapCreated(texture, meta);
        }

        /// <summary>
        /// Hands the static bitmap to the texts again.
        /// </summary>
        public void handleImage()
        {
            if (isTextureLoaded && textBitmapCreated != null)
                textBitmapCreated(tex, staticTextBitmapMeta);
        }
    }
}
