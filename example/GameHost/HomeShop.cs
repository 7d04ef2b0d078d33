using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HomeScene's shop: the shop button, the panel that slides in with the store's products listed by a
/// LoopVerticalScrollRect of ShopCells (prefab "ShopCell" from Resources), and the PurchaseHandler that
/// Purchaser finds after a paid purchase.
/// </summary>
public static class HomeShop
{
    public static void Build(Transform canvas, ScreenManager screens, ActivityIndicator indicator, LoadPlayerData player)
    {
        RegisterCell();
        GameObject panel = HomeSocial.Panel("ShopPanel", typeof(ShopLoader), "Content", "ShopCell", canvas, screens, out LoopVerticalScrollRect scroller);
        ShopLoader shop = panel.GetComponent<ShopLoader>();
        shop.mScroller = scroller;
        shop.mActivityIndicator = indicator;
        shop.mScreenManager = screens;

        ShopButtonListener listener = HomeSocial.OpenButton("ShopButton", "Shop", canvas, screens, panel).AddComponent<ShopButtonListener>();
        listener.mScreenManager = screens;
        listener.mShopLoader = shop;

        GameObject handler = Make.Obj("PurchaseHandler", canvas, typeof(PurchaserHandler));
        handler.tag = "PurchaseHandler";
        handler.GetComponent<PurchaserHandler>().mShopLoader = shop;
        handler.GetComponent<PurchaserHandler>().mLoadPlayerData = player;
    }

    /// <summary>The cell prefab, made once and kept across scenes as an asset is: title, price and buy button.</summary>
    static void RegisterCell()
    {
        GameObject cell = Make.Cell("ShopCell", 120, typeof(ShopCell));
        if (cell == null) return;
        ShopCell shopCell = cell.GetComponent<ShopCell>();
        shopCell.titleText = HomeScene.Text("Title", cell.transform, "", StyledText.FontSize.headerFontSize);
        shopCell.priceText = HomeScene.Text("Price", cell.transform, "");
        shopCell.purchaseButton = HomeScene.Button("BuyButton", cell.transform, "Buy", StyledButton.ButtonType.PositiveButton);
    }
}
