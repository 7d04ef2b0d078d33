/*
 * Fills the shop's scrolling list from the purchase store. LoadData clears the cells, shows the
 * activity indicator and calls GetData. GetData sets the list length to the number of products,
 * refills the cells and stops the indicator straight away. Purchaser's ShopGetOffScreen event
 * makes ScreenManager move the shop off screen, and this handler is attached only while the shop
 * is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopLoader : MonoBehaviour
{

    #region Public Fields

    public LoopVerticalScrollRect mScroller;

    public ActivityIndicator mActivityIndicator;

    public ScreenManager mScreenManager;
    #endregion

    #region Public Methods

    public void LoadData()
    {
        mScroller.ClearCells();
        mActivityIndicator.StartActivityIndicator(this.gameObject.transform);
        GetData();
    }
    #endregion

    #region Private Methods

    private void OnEnable()
    {
        Purchaser.Instance.ShopGetOffScreen += GetOffScreen;
    }

    private void OnDisable()
    {
        Purchaser.Instance.ShopGetOffScreen -= GetOffScreen;
        // Disabling the shop also empties the list, so the next opening starts fresh.
        mScroller.ClearCells();
    }

    public void GetData()
    {
        // totalCount sets how many cells exist, so cell indices run from 0 to the product count
        // minus 1, matching ShopCell's lookup.
        mScroller.totalCount = Purchaser.Instance.GetStoreController().products.all.Length;
        mScroller.RefillCells();
        mActivityIndicator.StopActivityIndicator();
    }

    public void GetOffScreen()
    {
        mScreenManager.GetOffScreen(this.gameObject.GetComponent<RectTransform>());
    }

    #endregion
}
