/*
 * Wires the play button so a click loads ShooterGameScene and plays the click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HomeScreenShotter : MonoBehaviour
{

    public Button mPlayButton;
    public AudioClip mButtonClick;
    // Start is called before the first frame update
    void Start()
    {
        mPlayButton.onClick.AddListener(ChangeScreen);
        mPlayButton.onClick.AddListener(delegate { SoundManager.instance.PlayClip(mButtonClick); });
    }    

    public void ChangeScreen()
    {
        ChangeScene.ToScreen("ShooterGameScene");
    }
}
