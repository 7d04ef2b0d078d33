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
        GameObject panel = Make.Obj("ShopPanel", canvas, typeof(Image), typeof(ShopLoader));
        panel.AddComponent<StyledPanel>().skinData = HomeScene.Skin;
        RectTransform rect = (RectTransform)panel.transform;
        rect.anchoredPosition = new Vector2(0, 800);
        GameObject scroll = Make.Obj("ShopScroll", panel.transform);
        RectTransform content = (RectTransform)Make.Obj("Content", scroll.transform, typeof(VerticalLayoutGroup)).transform;
        LoopVerticalScrollRect scroller = scroll.AddComponent<LoopVerticalScrollRect>();
        scroller.content = content;
        scroller.prefabSource.prefabName = "ShopCell";
        ShopLoader shop = panel.GetComponent<ShopLoader>();
        shop.mScroller = scroller;
        shop.mActivityIndicator = indicator;
        shop.mScreenManager = screens;
        HomeScene.Button("ShopCloseButton", panel.transform, null, StyledButton.ButtonType.Decline).onClick.AddListener(shop.GetOffScreen);
        panel.SetActive(false);

        Button button = HomeScene.Button("ShopButton", canvas, "Shop", StyledButton.ButtonType.Info);
        ShopButtonListener listener = button.gameObject.AddComponent<ShopButtonListener>();
        listener.mScreenManager = screens;
        listener.mShopLoader = shop;
        button.onClick.AddListener(() => screens.GetOnScreen(rect));

        GameObject handler = Make.Obj("PurchaseHandler", canvas, typeof(PurchaserHandler));
        handler.tag = "PurchaseHandler";
        handler.GetComponent<PurchaserHandler>().mShopLoader = shop;
        handler.GetComponent<PurchaserHandler>().mLoadPlayerData = player;
    }

    /// <summary>The cell prefab, made once and kept across scenes as an asset is: title, price and buy button.</summary>
    static void RegisterCell()
    {
        if (Resources.Load<GameObject>("ShopCell") != null) return;
        GameObject cell = Make.Root("ShopCell", typeof(ShopCell));
        cell.AddComponent<LayoutElement>().preferredHeight = 120;
        ShopCell shopCell = cell.GetComponent<ShopCell>();
        shopCell.titleText = HomeScene.Text("Title", cell.transform, "", StyledText.FontSize.headerFontSize);
        shopCell.priceText = HomeScene.Text("Price", cell.transform, "");
        shopCell.purchaseButton = HomeScene.Button("BuyButton", cell.transform, "Buy", StyledButton.ButtonType.PositiveButton);
        Object.DontDestroyOnLoad(cell);
        Resources.Register("ShopCell", cell);
    }
}
