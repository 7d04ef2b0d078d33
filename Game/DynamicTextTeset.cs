using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class DynamicTextTeset : MonoBehaviour
{
public void staticBmpCreated(string dynamicText)
{
    staticBmpCreated(dynamicText, false);
}

/// <summary>
/// Sets the plain Text first, so the text is visible even before any bitmap is made.
/// </summary>
public void staticBmpCreated(string dynamicText, bool reload)
{
    if (GetComponent<Text>() != null)
    {
        GetComponent<Text>().text = dynamicText;
    }
    if (IsASCII(dynamicText)) // no need of dynamic text generation, if the string is in English, hence return.
    {
        GetComponent<RTTextScript>().stopDynamicTextWithAscii(dynamicText);
        return;
    }
    GetComponent<RTTextScript>().SetText(dynamicText, reload);
}

public bool IsASCII(string value)
{
    // True only when every character is one UTF-8 byte, which means plain ASCII.
    return Encoding.UTF8.GetByteCount(value) == value.Length;
}
}
