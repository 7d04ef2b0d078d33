/*
 * Wires the back button to play a click sound and return to ShooterHomeScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GamePanelShotter : MonoBehaviour
{
    public Button mBackButton;
    public AudioClip mButtonClick;
    public Text mChipsInfo;
    // Start is called before the first frame update
    void Start()
    {
        mBackButton.onClick.AddListener(ChangeScreen);
        mBackButton.onClick.AddListener(delegate { SoundManager.instance.PlayClip(mButtonClick); });
        // Read once at Start, so chip changes made later in the scene are not shown here.
        mChipsInfo.text = GameData.mGameData.mPlayerData.mPlayerChips.ToString();
    }    

    public void ChangeScreen()
    {
        ChangeScene.ToScreen("ShooterHomeScene");
    }
}
