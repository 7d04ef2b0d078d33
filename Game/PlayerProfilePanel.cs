/*
 * Slides the profile panel on screen through ScreenManager and fills it from the cached player
 * data: name, badge, chips, stats, XP bar and level.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class PlayerProfilePanel : MonoBehaviour {

    public GameObject mPlayerName;
    public Text mPlayerChips;
    public Image mPlayerImage;
    public Image mPlayerBadge;
    public SpriteAtlas mSpriteAtlas;

    public ScreenManager mScreenManager;
    public Text mPawnCaptured;
    public Text mWinsVsComputer;
    public Text mWinsVsMultiplayer;
    public Slider mXp;
    public Text mLevel;

    public void SetActive(bool Active)
    {
        gameObject.SetActive(Active);
    }

    public void LoadPanel()
    {
        GetOnScreen();
        mPlayerName.GetComponent<DynamicTextTeset>().staticBmpCreated(GameData.mGameData.mPlayerData.mPlayerName,true);
        try {
            // The badge index is tier minus one, so tier 3 picks mBadgeNames[2]; a tier of 0 or
            // one past the list throws, and the catch falls back to the first badge.
            mPlayerBadge.sprite = mSpriteAtlas.GetSprite(VipTierManager.mBadgeNames[GameData.mGameData.mPlayerData.mPlayerTier - 1]);
        } catch(System.Exception e) {
            mPlayerBadge.sprite = mSpriteAtlas.GetSprite(VipTierManager.mBadgeNames[0]);
        }
        mPlayerChips.text = GameData.mGameData.mPlayerData.mPlayerChips.ToString();
        mPawnCaptured.text = GameData.mGameData.mPlayerData.mCludoData.mPawnCaptured.ToString();
        mWinsVsComputer.text = GameData.mGameData.mPlayerData.mCludoData.mWinsVsComputer.ToString();
        mWinsVsMultiplayer.text = GameData.mGameData.mPlayerData.mCludoData.mWinsVsMultiplayer.ToString();
        // XP is divided by 100 for the slider, so 45 XP shows as 0.45.
        mXp.value = GameData.mGameData.mPlayerData.mPlayerXp / 100.0f;
        mLevel.text = GameData.mGameData.mPlayerData.mPlayerLevel.ToString();
    }

    public void GetOnScreen()
    {
        mScreenManager.GetOnScreen(gameObject.GetComponent<RectTransform>());
    }

    public void SetPlayerImage(Image image)
    {
        // Shares the given Image's sprite reference rather than copying it.
        mPlayerImage.sprite = image.sprite;
    }
}
