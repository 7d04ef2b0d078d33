/*
 * Ends a shooter round. ShowGameOver sets the gameOver flag that both fighters check, raises
 * EndGame so subscribers stop their animations, fills the panel with win or lose content, and
 * brings it on screen through ScreenManager. A win adds 100 chips and saves them.
 */
using Gamekit2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static UnityEngine.SceneManagement.SceneManager;

public class ShooterGameOver : MonoBehaviour
{
    public bool gameOver;
    public Text mHeaderText;
    public Image mHeaderImage;
    public Sprite mWinSprite, mLoseSprite;
    public event System.Action EndGame;
    public ScreenManager mScreenManager;
    public Text mWinText;

    public void ChangeLayout(bool PlayerWin) {
        if (PlayerWin) {
            mHeaderText.text = "VICTORY!";
            mHeaderImage.sprite = mWinSprite;
            mWinText.text = "100";
            // The reward matches the 100 shown in mWinText; it is saved at once.
            GameData.mGameData.mPlayerData.mPlayerChips += 100;
            GameData.mGameData.SaveChips();
        }else {
            mHeaderText.text = "YOU LOSE";
            mHeaderImage.sprite = mLoseSprite;
        }
    }

    public void ShowGameOver(bool PlayerWin) {
        // Set before EndGame is raised, so handlers and later hits already see the round as over.
        gameOver = true;
        if (EndGame != null) {
            EndGame();
        }
        ChangeLayout(PlayerWin);
        mScreenManager.GetOnScreen(this.gameObject.GetComponent<RectTransform>(), false);
    }

    public void ChangeSceneToHomeScene() {
        ChangeScene.ToScreen("ShooterHomeScene");
    }
}
