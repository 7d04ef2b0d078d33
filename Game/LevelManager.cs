using System;

/// <summary>
/// The player's level and XP, kept in the saved player data. A level takes 100 XP; XP beyond that
/// carries over, and LevelIncrement is raised once for each level gained.
/// </summary>
public class LevelManager
{
    private const float XP_PER_LEVEL = 100f;

    public event Action LevelIncrement;

    public float GetXp()
    {
        return GameData.mGameData.mPlayerData.mPlayerXp;
    }

    public int GetLevel()
    {
        return GameData.mGameData.mPlayerData.mPlayerLevel;
    }

    /// <summary>
    /// XP taken off each gain for every full 10 levels.
    /// </summary>
    public float GetXpMultiplier()
    {
        return 1.0f;
    }

    public void IncrXp(float xp)
    {
        PlayerData data = GameData.mGameData.mPlayerData;
        data.mPlayerXp = (float)Math.Round(data.mPlayerXp + xp, 2);
        while (data.mPlayerXp >= XP_PER_LEVEL)
        {
            data.mPlayerXp -= XP_PER_LEVEL;
            data.mPlayerLevel++;
            if (LevelIncrement != null)
                LevelIncrement();
        }
        GameData.mGameData.Save();
    }

    public int GetXpPerSixConst()
    {
        return 1;
    }

    public int GetXpPerKillConst()
    {
        return 3;
    }

    public int GetXpPerWinConst()
    {
        return 10;
    }

    public int GetXpPerLoseConst()
    {
        return 5;
    }

    public int GetXpPerChallengeWinConst()
    {
        return 5;
    }

    /// <summary>
    /// Chips for reaching the current level: 100 a level.
    /// </summary>
    public int GetLevelUpBonus()
    {
        return 100 * GetLevel();
    }
}
