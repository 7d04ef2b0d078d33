/*
 * Shows a piece of text as a sprite cut from a texture that the native text library renders. In
 * static mode the component looks up key in the shared static texture's metadata. In dynamic mode
 * it requests a bitmap for its own text through LocalizationManager and looks up that text
 * instead. The Text component is swapped for an Image to show the sprite, and
 * stopDynamicTextWithAscii swaps it back. While enabled, the component receives every
 * textBitmapCreated event and ignores bitmaps that do not contain its lookup key.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RTTextScript : MonoBehaviour
{

    /// <summary>
    /// Lookup key in the static bitmap's metadata. SettingsPanel changes it and then calls Load.
    /// </summary>
    public string key;

    public bool dynamic; //make true if the text is dynamically requested to create a bitmap.

    /// <summary>
    /// Colour of the removed Text, reused for the Image that replaces it.
    /// </summary>
    private Color mColor;

    public int dynamicFontSize;

    /// <summary>
    /// The text currently requested in dynamic mode. Null means nothing is requested, and
    /// imageHandle then ignores incoming bitmaps.
    /// </summary>
    internal string dynamicText = null;

    public void OnEnable()
    {
        // The subscription exists only while the component is enabled, so bitmaps created while it
        // is disabled reach it only through Start, Load or the cache.
        com.rt.androidunityplugintext.TextLibHelper.textBitmapCreated += imageHandle;
    }

    public void OnDisable()
    {
        com.rt.androidunityplugintext.TextLibHelper.textBitmapCreated -= imageHandle;
    }

    public void OnDestroy()
    {
        // Only dynamic components hold a cache reference to release. The sprite is cleared before
        // the texture can be destroyed.
        if (dynamic)
        {
            Image img = this.GetComponent<Image>();
            if (img != null)
            {
                img.sprite = null;
            }
            LocalizationManager.instance.cleanRTText(this);
        }
    }

    public void stopDynamicTextWithAscii(string text)
    {
        // Clearing the text makes later bitmap events skip this component.
        dynamicText = null;
        // Uses the existing Text size, or 30 when no Text is present, for example after an earlier
        // swap to Image.
        int fontsize = ((GetComponent<Text>() == null) ? 30 : GetComponent<Text>().fontSize);
        // Coroutines cannot start on an inactive object, so an inactive object keeps its current
        // component.
        if(gameObject.activeInHierarchy)
        StartCoroutine(AddTextComponent(text, fontsize));
    }

    public void SetText(string dynamicText, bool reload)
    {
        if (dynamic)
        {
            // The first call always requests a bitmap, while later calls with different text are
            // ignored unless reload is true. For example, SetText("a", false) followed by
            // SetText("b", false) keeps "a".
            if (reload || this.dynamicText == null)
            {
                this.dynamicText = dynamicText;
                LocalizationManager.instance.createDynamicTextBitmap(dynamicText, dynamicFontSize, this);
            }
        }
    }

    void Start()
    {
        // Covers a static texture that finished before this component subscribed. Load repeats the
        // same step on demand.
        if ((dynamic == false) && com.rt.androidunityplugintext.TextLibHelper.getInstance().isTextureLoaded)
        {
            imageHandle(com.rt.androidunityplugintext.TextLibHelper.getInstance().tex, com.rt.androidunityplugintext.TextLibHelper.getInstance().staticTextBitmapMeta);
        }
    }

    public void Load()
    {
        if ((dynamic == false) && com.rt.androidunityplugintext.TextLibHelper.getInstance().isTextureLoaded)
        {
            imageHandle(com.rt.androidunityplugintext.TextLibHelper.getInstance().tex, com.rt.androidunityplugintext.TextLibHelper.getInstance().staticTextBitmapMeta);
        }
    }


    public void imageHandle(Texture2D tex, Dictionary<string, object> textBitmapMetaData)
    {
        // Passing dynamic as skipRecursion means that a dynamic component registers a cache
        // reference for every bitmap it accepts.
        if (dynamic && System.String.IsNullOrEmpty(dynamicText))
        {
            return;
        }
        imageHandle(tex, textBitmapMetaData, dynamic);
    }

    public void imageHandle(Texture2D tex, Dictionary<string, object> textBitmapMetaData, bool skipRecursion)
    {

        RTLog.Log(textBitmapMetaData);

        object textBitmapDetails = MiniJSON.Json.Deserialize("{\"width\":100,\"height\":100,\"x\":0,\"y\":0}", false);



        // The metadata covers all texts in the bitmap. If this component's text or key is not in
        // it, the bitmap belongs to other components and is ignored.
        if (!textBitmapMetaData.TryGetValue(dynamic ? dynamicText : key, out textBitmapDetails))
        {
            return;
        }


        Dictionary<string, object> metaData = textBitmapDetails as Dictionary<string, object>;

        object width;
        // A missing coordinate stays null, and Convert.ToSingle(null) gives 0.
        metaData.TryGetValue("width", out width);

        object height;
        metaData.TryGetValue("height", out height);

        object x;
        metaData.TryGetValue("x", out x);

        object y;
        metaData.TryGetValue("y", out y);




        // The rectangle is in the texture's pixels, and the pivot is the bottom-left corner.
        StartCoroutine(AddImageComponent(
        Sprite.Create(tex, new Rect(Convert.ToSingle(x), Convert.ToSingle(y), Convert.ToSingle(width), Convert.ToSingle(height)), new Vector2())));



        // A dynamic text registers its reference here, when its bitmap arrives or is taken from
        // the cache; the arrival also fills in the placeholder of the first request.
        if (skipRecursion)
        {
            LocalizationManager.instance.setRTTextTextureRef(dynamic ? dynamicText : key, tex, textBitmapMetaData);
        }

    }

    /// <summary>
    /// Image and Text are both Graphics and cannot share a GameObject. Destroy takes effect only at
    /// the end of the frame, so the coroutine waits one frame before adding the Image.
    /// </summary>
    IEnumerator AddImageComponent(Sprite sprite)
    {
        if (GetComponent<Text>() != null)
        {
            mColor = GetComponent<Text>().color;
            Destroy(GetComponent<Text>());
        }
        RectTransform rt = GetComponent<RectTransform>();
        // A Y scale of -1 shows the sprite flipped vertically. AddTextComponent resets it to 1.
        rt.localScale = new Vector3(1, -1, 1);
        yield return null;
        Image img = GetComponent<Image>();
        if (img == null)
        {
            img = gameObject.AddComponent<Image>();
            img.type = Image.Type.Simple;
            // If no Text was ever removed, mColor is the default Color (0,0,0,0), and the new
            // Image is transparent.
            img.color = mColor;
            img.preserveAspect = true;

        }

        img.sprite = sprite;
        // Sizes the rect to the sprite's pixel size, such as 100 by 40 for a 100 by 40 rectangle.
        img.SetNativeSize();
        yield return null;
    }

    public IEnumerator AddTextComponent(string text, int fontsize)
    {
        if (GetComponent<Image>() != null)
        {
            // Same reasoning as AddImageComponent: the Image must be gone before a Text can be
            // added, so the coroutine waits a frame first.
            Destroy(GetComponent<Image>());
        }
        RectTransform rt = GetComponent<RectTransform>();
        rt.localScale = new Vector3(1, 1, 1);
        yield return null;
        Text t = GetComponent<Text>();
        if (t == null)
        {
            t = gameObject.AddComponent<Text>();
        }
        // Resources.Load returns null when no font exists at this path, and the Text then has no
        // font.
        t.font = (Font)Resources.Load("UI/Font/DIMBO REGULAR");
        t.fontSize = fontsize;
        t.text = text;
        // Forces an immediate layout so that the new text is measured in this frame.
        Canvas.ForceUpdateCanvases();
        yield return null;
    }
}
