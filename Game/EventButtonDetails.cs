using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Class for passing information into the Modal Panel
/// </summary>
public class EventButtonDetails
{
    public string buttonTitle;
    public Sprite buttonBackground;
    /// <summary>
    /// Called when this button is clicked.
    /// </summary>
    public UnityAction action;
}
