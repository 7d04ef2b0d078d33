/*
 * Shows a one-button modal with a given message. Pressing OK closes the modal through the
 * ScreenManager found at Start, leaves the game room if it is connected, and returns to HomeScene
 * unless that scene is already active.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ConnectionFailedPanel : MonoBehaviour {
    public ScreenManager screenManager;
	// Use this for initialization
	void Start () {
        screenManager = FindObjectOfType(typeof(ScreenManager)) as ScreenManager;
	}
	
	public void ShowConnectionFailedPanel(string msg)
    {
        ModalPanelDetails mDetails = new ModalPanelDetails();
        mDetails.question = msg;
        // OK Button
        mDetails.button1Details = new EventButtonDetails();
        mDetails.button1Details.buttonTitle = "OK";
        mDetails.button1Details.action = new UnityAction(CloseWindow);
        GetComponent<ModalPanel>().NewChoice(mDetails);
    
    }

    public void CloseWindow()
    {
        // When no ScreenManager was found, the modal is not closed here, but the disconnect and
        // the scene change still run.
        if (screenManager) {
            screenManager.ClosePanel(GetComponent<ModalPanel>().modalPanelObject.GetComponent<Animator>());
        }

		// Each step has its own try, so an exception while disconnecting is ignored and the return
		// to HomeScene is still attempted.
		try{
		if (GameRoom.mGameRoom.mGameRoomConnected){
		GameRoom.mGameRoom.StartGameRoomDisconnection();
			}
		}
		catch (System.Exception e){
			}
		try{
			if (SceneManager.GetActiveScene().name != "HomeScene")
			{
			ChangeScene.ToScreen("HomeScene");
			}
		}
		catch (System.Exception e){
   		}
    }
}
