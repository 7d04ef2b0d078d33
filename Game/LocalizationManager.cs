/*
 * Loads translated text from JSON and manages the bitmaps that the native text library renders for
 * it. LoadLocalizedText builds a key-to-text dictionary and sends every key, text and font size to
 * the library in one request. Dynamic texts, which are requested one at a time through
 * createDynamicTextBitmap, go into a reference-counted cache keyed by the text itself.
 * RTTextScript adds a reference through setRTTextTextureRef when a bitmap arrives or is reused,
 * and removes one through cleanRTText when it is destroyed.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;
    /// <summary>
    /// Stays null until LoadLocalizedText runs, and GetLocalizedValue handles that case.
    /// </summary>
    private Dictionary<string, string> localizedText;                                                                                       //  Load Localized Text . 
    private string missingTextString = "Localized text not found";

    /// <summary>
    /// Each entry is an array of {Texture2D, int reference count, metadata dictionary}. A count of
    /// 0 with a null texture marks a request that has been sent but has not yet been answered.
    /// </summary>
    private Dictionary<string, object[]> key_tex_ref_map = new Dictionary<string, object[]>();                                              //  Localized Text Key Refereces . 
    public void cleanRTText(RTTextScript textScriptComponent)
    {
        object[] entry = null;
        string key = textScriptComponent.dynamicText;
        // A component that never requested text, or whose text is not cached, has nothing to
        // release.
        if (key == null || !key_tex_ref_map.TryGetValue(key, out entry))
        {
            return;
        }
        int references = (int)entry[1];
        // For example, two components showing the same text drop the count from 2 to 1. The second
        // release destroys the texture and removes the entry, so a later request renders the text
        // again.
        if (references == 1)
        {
            Object.Destroy(entry[0] as Texture2D);
            key_tex_ref_map.Remove(key);
            return;
        }
        entry[1] = references - 1;
    }
    public void setRTTextTextureRef(string key, Texture2D tex, Dictionary<string, object> textBitmapMetaData)
    {
        object[] entry = null;
        if (!key_tex_ref_map.TryGetValue(key, out entry))
        {
            // A new entry starts at 0, so the first registration brings the count to 1.
            entry = new object[] { null, 0, null };
        }
        entry[1] = ((int)entry[1]) + 1;
        entry[2] = textBitmapMetaData;
        // The texture and metadata are replaced with the ones from the latest arrival. Metadata is
        // needed so that later cache hits can find the text's rectangle.
        entry[0] = tex;
        key_tex_ref_map[key] = entry;
    }
    void Awake()
    {
        // The first instance becomes the shared one, and any later copy destroys its own
        // GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    public void LoadLocalizedText(string fileName)                                                                              //  Read Data From Json . 
    {
        localizedText = new Dictionary<string, string>();
        string filePath = Path.Combine(Application.streamingAssetsPath, fileName);
        string dataAsJson;

        //For Android/iOS  we need to use WWW class or web requests
        //As application data is compressed with the help of JAR/ZIP  format

        WWW reader = new WWW(filePath);
        // This loop blocks the main thread until the file has been read, so the dictionary is
        // complete when the method returns.
        while (!reader.isDone) { } 
        dataAsJson = reader.text;
        reader.Dispose();
            
        

        LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);       //  Json Data . 

        
        string[] keys = new string[loadedData.items.Length];                                    //  Store Keys . 
        string[] values = new string[loadedData.items.Length];                                  //  Store Values . 
        int[] fontSize = new int[loadedData.items.Length];                                      //  Store FontSize . 
        
        for (int i = 0; i < loadedData.items.Length; i++)
        {
            // Dictionary.Add throws on a duplicate key, so each key may appear only once in the
            // file.
            localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
            keys[i] = loadedData.items[i].key;
            values[i] = loadedData.items[i].value;
            fontSize[i] = loadedData.items[i].fontSize;
        }
        // The three arrays share indices, so item i's key, text and font size stay paired when
        // they are passed to the library.
        com.rt.androidunityplugintext.TextLibHelper.getInstance().createTextBitmap(keys, values, fontSize);                   //  Create TextBitMap . 
    }


    public void createDynamicTextBitmap(string value, int fontSize, RTTextScript textScriptComponent)
    {
        object[] entry = null;
        // On a cache hit with a null texture, the first request has not been answered yet. This
        // call does nothing, and the component gets its image from the bitmap-created event
        // instead.
        if (key_tex_ref_map.TryGetValue(value, out entry))
        {
            if (entry[0] != null)
            {
                textScriptComponent.imageHandle(entry[0] as Texture2D, entry[2] as Dictionary<string, object>, true);
            }
        }
        else
        {
            // The placeholder makes repeated requests for the same text wait for the first answer
            // instead of asking for another bitmap.
            key_tex_ref_map[value] = new object[] { null, 0, null }; // to avoid recursion

            // The text serves as both key and value, so the returned metadata is keyed by the text
            // itself, which is what RTTextScript looks up in dynamic mode.
            com.rt.androidunityplugintext.TextLibHelper.getInstance().createTextBitmap(new string[] { value }, new string[] { value }, new int[] { fontSize });
        }
    }

    public string GetLocalizedValue(string key)
    {
        string result = missingTextString;
        if (localizedText != null)
        {
            // Lookup falls back to missingTextString when nothing has been loaded or the key is
            // absent. A null key throws once the dictionary exists.
            if (localizedText.ContainsKey(key))
            {
                result = localizedText[key];
            }
        }
        return result;                                                                                                  //  Returns . 
    }
}
