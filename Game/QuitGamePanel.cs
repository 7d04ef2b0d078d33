/*
 * Builds a YES/NO quit dialog on the attached ModalPanel. YES raises QuittingGame, so its
 * listeners run before the scene loads, and then returns to HomeScene. NO only closes the modal.
 */
using UnityEngine;
using System;

using UnityEngine.Events;
using UnityEngine.UI;
public class QuitGamePanel : MonoBehaviour {

    public ScreenManager screenManager;

    public event Action QuittingGame;

    void Start () {
        screenManager = FindObjectOfType(typeof(ScreenManager)) as ScreenManager;
        // Listeners run in the order they were added, so the dialog's text and buttons are set
        // before the modal opens; without a Button on this object nothing is wired.
        if(gameObject.GetComponent<Button>() != null) {
            gameObject.GetComponent<Button>().onClick.AddListener(QuitPanel);
            gameObject.GetComponent<Button>().onClick.AddListener(() => screenManager.OpenPanel(GetComponent<ModalPanel>().modalPanelObject.GetComponent<Animator>()));
        }
    }

    public void QuitPanel()
    {
        ModalPanelDetails mDetails = new ModalPanelDetails();
        mDetails.question = "Do You Want To Quit?";
        // Yes Button
        mDetails.button1Details = new EventButtonDetails();
        mDetails.button1Details.buttonTitle = "YES";
        mDetails.button1Details.action = new UnityAction(ChangeSceen);
        // No Button
        mDetails.button2Details = new EventButtonDetails();
        mDetails.button2Details.buttonTitle = "NO";
        mDetails.button2Details.action = new UnityAction(CloseWindow);
        GetComponent<ModalPanel>().NewChoice(mDetails);
    
    }

    public void ChangeSceen() {
        if (QuittingGame != null)
        {
            QuittingGame();
        }
        ChangeScene.ToScreen("HomeScene");
    }

    /// <summary>
    /// Like ChangeSceen, it raises QuittingGame first, but it loads GameSelectionScene instead.
    /// </summary>
    public void ChangeSceenToGameSelection()
    {
        if (QuittingGame != null)
        {
            QuittingGame();
        }
        ChangeScene.ToScreen("GameSelectionScene");
    }

    public void CloseWindow()
    {
        // Without a ScreenManager found at Start, NO does nothing visible.
        if (screenManager != null)
        {
            screenManager.ClosePanel(GetComponent<ModalPanel>().modalPanelObject.GetComponent<Animator>());
        }
    }
    
}
