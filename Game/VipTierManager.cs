/*
 * Maps the player's SP, held in GameData, to VIP tiers and per-tier bonus multipliers. IncrSp adds
 * SP, raises the stored tier when the new total reaches the current tier's limit, fires
 * TierUpgrade, then saves SP. Tiers are 1-based, and multiplier rows are indexed by tier minus 1.
 * Most accessors swallow exceptions and fall back to defaults.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class VipTierManager
{
    public static string[] mBadgeNames = new string[] { "BRONZE", "SILVER", "GOLD", "DIAMOND", "RUBY" };
    /// <summary>
    /// Each entry is the lower bound of the tier one higher than its index. For example, 1000 is
    /// the start of tier 2.
    /// </summary>
    public static int[] defaultTierLimit = new int[] { 0, 1000, 3000, 6000, 10000 };

    /// <summary>
    /// Rows are tiers 1 to 5. Columns are read by the getters below, in order: daily bonus,
    /// bankrupt increment, level-up bonus, VIP increment and XP bonus increment.
    /// </summary>
    private float[,] defaultTierMultiplier = new float[,]
    {
        { 1.0f, 1.0f, 1.0f, 1.0f, 0.0f },
        { 1.2f, 1.2f, 1.2f, 1.3f, 0.5f },
        { 1.5f, 1.5f, 1.5f, 1.7f, 1.0f },
        { 1.8f, 1.8f, 1.8f, 2.2f, 1.5f },
        { 2.0f, 2.0f, 2.0f, 3.0f, 2.0f }
	};

    public event Action TierUpgrade;

    public int GetTier()
    {
        try
        {
            return GameData.mGameData.mPlayerData.mPlayerTier;
        }
        catch (Exception e)
        {

        }
        // Falls back to tier 1 when GameData cannot be read.
        return 1;
    }

    public void SetTier(int tier)
    {
        try
        {
            GameData.mGameData.mPlayerData.mPlayerTier = tier;
        }
        catch (Exception e)
        {

        }
    }

    /// <summary>
    /// Returns the first index whose limit exceeds sp. For example, 0 gives 1, 2500 gives 2, and
    /// 10000 or more gives 5.
    /// </summary>
    public static int GetTierForSp(long sp)
    {
        int[] TierLimits = GetTierLimits();
        for (int i = 0; i < TierLimits.Length; i++)
        {
            if (sp < TierLimits[i])
            {
                return i;
            }
        }
        return 5;
    }

    public Sprite SetTierImage(Image imageView, int tier)
    {
        try
        {
        }
        catch (Exception e)
        {

        }
        return null;
    }

    public void SetSp(long val)
    {
        try
        {
            GameData.mGameData.mPlayerData.mPlayerSp = val;
            GameData.mGameData.SaveSp();
        }
        catch (Exception e)
        {

        }
    }

    public long GetSp()
    {
        try
        {
            return GameData.mGameData.mPlayerData.mPlayerSp;
        }
        catch (Exception e)
        {

        }
        return 0L;
    }

    public void IncrTierTo(int tier)
    {
        try
        {
            // Caps at 5, the highest tier.
            if (tier > 5)
                tier = 5;
            SetTier(tier);
        }
        catch (Exception e)
        {

        }
    }

    public void IncrSp(long val, bool rewardsp = false)
    {
        try
        {
            long newsp = GetSp() + val;
            // The upgrade can skip tiers; from tier 1, going from 900 to 6400 SP moves straight to
            // tier 4.
            if (CanTierUpgrade(newsp))
            {
                IncrTierTo(GetTierForSp(newsp));
                if (TierUpgrade != null)
                    TierUpgrade();
            }
            // SetTier only assigns the field, and only SP is saved here through SaveSp.
            SetSp(newsp);
            if (rewardsp)
            {

            }
        }
        catch (Exception e)
        {

        }
    }

    public bool CanTierUpgrade(long newsp)
    {
        try
        {
            int[] TierLimits = GetTierLimits();
            // For a 1-based tier, TierLimits[tier] is the next tier's threshold. Tier 1 checks
            // 1000, so 1100 SP qualifies.
            if (GetTier() < 5 && newsp >= TierLimits[GetTier()])
            {
                return true;
            }
        }
        catch (Exception e)
        {

        }
        return false;
    }

    public float[,] GetTierMultipiler()
    {
        return defaultTierMultiplier;
    }

    public static int[] GetTierLimits()
    {
        return defaultTierLimit;
    }

    public float GetDailyBonusMultiplier()
    {
        try
        {
            // Tier 1 reads row 0, giving 1.0. A tier of 0 would index -1 and throw, which the
            // catch turns into 1.0.
            return GetTierMultipiler()[GetTier() - 1, 0];
        }
        catch (Exception e)
        {

        }
        return 1.0f;
    }


    public float GetBankruptIncrement()
    {
        try
        {
            return GetTierMultipiler()[GetTier() - 1, 1];
        }
        catch (Exception e)
        {

        }
        return 1.0f;
    }

    public float GetLevelUpBonusMultiplier()
    {
        try
        {
            return GetTierMultipiler()[GetTier() - 1, 2];
        }
        catch (Exception e)
        {

        }
        return 1.0f;
    }

    public float GetVIPIncrementMultiplier()
    {
        try
        {
            return GetTierMultipiler()[GetTier() - 1, 3];
        }
        catch (Exception e)
        {

        }
        return 1.0f;
    }

    public float GetXPBonusIncrement()
    {
        try
        {
            return GetTierMultipiler()[GetTier() - 1, 4];
        }
        catch (Exception e)
        {

        }
        // Unlike the other multipliers, the fallback here is 0.
        return 0.0f;
    }

    /// <summary>
    /// Fixed VIP point values per level, per challenge and per win.
    /// </summary>
    public int GetVipPerLvlConst()
    {
        return 10;
    }

    public int GetVipPerChallengeConst()
    {
        return 5;
    }

    public int GetVipPerWinConst()
    {
        return 10;
    }
}
