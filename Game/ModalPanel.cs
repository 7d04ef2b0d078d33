using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A question with up to three buttons. Only the buttons given details show; each shows its title
/// and runs its action when clicked. Opening and closing the panel is left to the callers.
/// </summary>
public class ModalPanel : MonoBehaviour
{
    public GameObject modalPanelObject;
    public Text question;
    public Button button1;
    public Button button2;
    public Button button3;

    public void NewChoice(ModalPanelDetails details)
    {
        question.text = details.question;
        SetButton(button1, details.button1Details);
        SetButton(button2, details.button2Details);
        SetButton(button3, details.button3Details);
    }

    private void SetButton(Button button, EventButtonDetails details)
    {
        button.onClick.RemoveAllListeners();
        button.gameObject.SetActive(details != null);
        if (details != null)
        {
            button.GetComponentInChildren<Text>(true).text = details.buttonTitle;
            button.onClick.AddListener(details.action);
        }
    }
}
