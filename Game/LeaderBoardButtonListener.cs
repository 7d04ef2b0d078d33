/*
 * Links ScreenManager activation events to a LeaderBoardLoader while this component is enabled.
 * Activation starts a leaderboard fetch and deactivation cancels it, each only when the loader's
 * own object is active.
 */
using UnityEngine;

public class LeaderBoardButtonListener : MonoBehaviour
{
    public ScreenManager mScreenManager;
    public LeaderBoardLoader mLeaderBoardLoader;

    void OnEnable()
    {
        mScreenManager.ObjectActivated += LoadData;
        mScreenManager.ObjectDeActivated += StopFetch;
    }

    void OnDisable()
    {
        mScreenManager.ObjectActivated -= LoadData;
        mScreenManager.ObjectDeActivated -= StopFetch;
    }

    private void LoadData()
    {
        // activeSelf checks only the loader object's own flag, not whether its parents are active.
        if (mLeaderBoardLoader.gameObject.activeSelf)
        {
            mLeaderBoardLoader.LoadData();
        }
    }

    private void StopFetch()
    {
        if (mLeaderBoardLoader.gameObject.activeSelf)
        {
            mLeaderBoardLoader.StopFetch();
        }
    }
}
