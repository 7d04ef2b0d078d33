/*
 * A single localization entry: its lookup key, the translated text and the font size used when the
 * text is rendered into a bitmap.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
    public int fontSize;
}
