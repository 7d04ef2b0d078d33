/*
 * Reloads the shop each time ScreenManager reports an activated object, but only while the shop
 * loader's GameObject is active.
 */
using UnityEngine;

public class ShopButtonListener : MonoBehaviour
{

    #region Public Fields

    public ScreenManager mScreenManager;

    public ShopLoader mShopLoader;
    #endregion

    #region Private Methods

    private void OnEnable()
    {
        mScreenManager.ObjectActivated += LoadData;
    }

    private void OnDisable()
    {
        mScreenManager.ObjectActivated -= LoadData;
    }

    #endregion

    #region Public Methods

    private void LoadData()
    {
        // ObjectActivated fires for any screen, so this check skips the reload unless the shop is
        // showing.
        if (mShopLoader.gameObject.activeSelf)
        {
            mShopLoader.LoadData();
        }
    }

    #endregion
}
