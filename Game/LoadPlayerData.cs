/*
 * Shows the local player's name, photo, chip count and VIP badge from GameData, and updates them
 * after purchases. ASCII names go straight into a Text component. Other names are drawn through
 * DynamicTextTeset, either at once if the text library's texture is loaded or when its
 * bitmap-created event fires. The photo is fetched asynchronously and replaces the image only when
 * a sprite arrives. A purchase adds chips and sp to the stored player data, recomputes the tier
 * and rolls the chip label from the old total to the new one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using com.rt.androidunityplugintext;

public class LoadPlayerData : MonoBehaviour
{
    public Image mPlayerImage;
    public GameObject mPlayerName;
    public Image mPlayerTierImage;
    public Text mPlayerChips;
    public SpriteAtlas mSpriteAtlas;
    public RollingNumber mSlidingNumber;

    /// <summary>
    /// The current image request; OnDisable cancels it.
    /// </summary>
    RtWWW mWww;

	void Start()
	{
        LoadPlayerinfo();
        // Created here, so any value assigned in the inspector is replaced.
        mSlidingNumber = new RollingNumber();
        try {
            Purchaser.Instance.UpdatePlayerDataUI += UpdateDataOnPurchase;
        }catch(Exception e) { }
    }

    public void OnEnable()
    {
        // Non-ASCII names can only be drawn once the text bitmap exists. This event covers the
        // case where it was not ready when LoadPlayerinfo ran.
        TextLibHelper.textBitmapCreated += LoadPlayerName;
    }

    void OnDisable()
    {
        try {
            Purchaser.Instance.UpdatePlayerDataUI -= UpdateDataOnPurchase;
        }
        catch (Exception e) { }
        if (mWww != null)
        {
            mWww.cancel();
        }
        TextLibHelper.textBitmapCreated -= LoadPlayerName;
    }

    public void LoadPlayerName(Texture2D tex, Dictionary<string, object> textBitmapMetaData)
    {
        mPlayerName.GetComponent<DynamicTextTeset>().staticBmpCreated(GameData.mGameData.mPlayerData.mPlayerName, true);
    }

	public void LoadPlayerinfo()
    {
        if (IsASCII(GameData.mGameData.mPlayerData.mPlayerName))
        {
            mPlayerName.GetComponent<Text>().text = GameData.mGameData.mPlayerData.mPlayerName;
        }
        else if (TextLibHelper.getInstance().isTextureLoaded)
        {
            
            mPlayerName.GetComponent<DynamicTextTeset>().staticBmpCreated(GameData.mGameData.mPlayerData.mPlayerName, true);
        }

        LoadPlayerImage(GameData.mGameData.mPlayerData.mPlayerImageUrl);
		mPlayerChips.text = GameData.mGameData.mPlayerData.mPlayerChips.ToString();
        try
        {
            // Tier is 1-based; tier 0 or a tier past the badge list throws and falls back to the
            // first badge.
            mPlayerTierImage.sprite = mSpriteAtlas.GetSprite(VipTierManager.mBadgeNames[GameData.mGameData.mPlayerData.mPlayerTier - 1]);
        }
        catch (Exception e)
        {
            mPlayerTierImage.sprite = mSpriteAtlas.GetSprite(VipTierManager.mBadgeNames[0]);
        }
    }

    public void LoadPlayerImage(string Url)
    {
        mWww = new RtWWW(Url, this.SetPlayerImage, this);
        StartCoroutine(mWww.fetchImage());
    }

    public void SetPlayerImage(Sprite sprite)
    {
        // A failed fetch leaves the image already shown.
        if (sprite == null)
        {
            return;
        }
        mPlayerImage.sprite = sprite;
    }

    public void UpdateDataOnPurchase(long chips, long sp)
    {        
        GameData.mGameData.mPlayerData.mPlayerSp += sp;
        GameData.mGameData.mPlayerData.mPlayerTier = VipTierManager.GetTierForSp(GameData.mGameData.mPlayerData.mPlayerSp);
        // Indexes with tier - 1 and no fallback, so GetTierForSp must return at least 1 here.
        mPlayerTierImage.sprite = mSpriteAtlas.GetSprite(VipTierManager.mBadgeNames[GameData.mGameData.mPlayerData.mPlayerTier - 1]);
        long startValue = GameData.mGameData.mPlayerData.mPlayerChips;
        GameData.mGameData.mPlayerData.mPlayerChips += chips;
        long endValue = GameData.mGameData.mPlayerData.mPlayerChips;
        // Example: 1000 chips plus a 500-chip purchase rolls the label from 1000 to 1500.
        mSlidingNumber.Init(startValue, endValue, mPlayerChips);
        StartCoroutine(mSlidingNumber.StartRolling());
    }

    public bool IsASCII(string value)
    {
        // Each non-ASCII character takes at least two UTF-8 bytes, so the counts match only for
        // pure ASCII. "abc" gives 3 bytes and 3 chars; "café" gives 5 bytes for 4 chars.
        return System.Text.Encoding.UTF8.GetByteCount(value) == value.Length;
    }
}
