using UnityEngine;

/// <summary>
/// Class used for passing information into the generic modal popup
/// </summary>
public class ModalPanelDetails
{
    /// <summary>
    /// The panels here set only the question and button details.
    /// </summary>
    public string title;
    public string question;
    public Sprite panelBackgroundImage;
    public EventButtonDetails button1Details;
    public EventButtonDetails button2Details;
    public EventButtonDetails button3Details;
}
