using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HomeScene's leaderboard and buddies: a button and a panel that slides in, listing the backend's rows in a
/// LoopVerticalScrollRect of cells from Resources ("LeaderBoardCell", "BuddiesCell"). The button's listener
/// loads on ScreenManager's ObjectActivated and cancels on ObjectDeActivated. BuddiesPanel serves any scene:
/// its cells connect to a friends room on HomeScene and invite on PlayerMatchingScene.
/// </summary>
public static class HomeSocial
{
    public static void Build(Transform canvas, ScreenManager screens, ActivityIndicator indicator)
    {
        LeaderBoardPanel(canvas, screens, indicator);
        BuddiesPanel(canvas, screens, indicator);
    }

    /// <summary>The leaderboard button and panel under the scene's canvas (before the canvas is activated).</summary>
    public static LeaderBoardLoader LeaderBoardPanel(Transform canvas, ScreenManager screens, ActivityIndicator indicator)
    {
        RegisterLeaderBoardCell();
        GameObject panel = Panel("LeaderBoardPanel", typeof(LeaderBoardLoader), "LeaderBoardContent", "LeaderBoardCell", canvas, screens, out LoopVerticalScrollRect scroller);
        LeaderBoardLoader loader = panel.GetComponent<LeaderBoardLoader>();
        loader.mScroller = scroller;
        loader.mActivityIndicator = indicator;
        LeaderBoardButtonListener listener = OpenButton("LeaderBoardButton", "Leaderboard", canvas, screens, panel).AddComponent<LeaderBoardButtonListener>();
        listener.mScreenManager = screens;
        listener.mLeaderBoardLoader = loader;
        return loader;
    }

    /// <summary>
    /// The buddies button and panel (tagged "BuddiesPanel") under a scene's canvas, before the canvas is activated:
    /// HomeScene and PlayerMatchingScene call it with their own canvas, screen manager and indicator.
    /// </summary>
    public static BuddiesLoader BuddiesPanel(Transform canvas, ScreenManager screens, ActivityIndicator indicator)
    {
        RegisterBuddiesCell();
        GameObject panel = Panel("BuddiesPanel", typeof(BuddiesLoader), "BuddiesContent", "BuddiesCell", canvas, screens, out LoopVerticalScrollRect scroller);
        panel.tag = "BuddiesPanel";
        BuddiesLoader loader = panel.GetComponent<BuddiesLoader>();
        loader.mScroller = scroller;
        loader.mActivityIndicator = indicator;
        BuddiesButtonListener listener = OpenButton("BuddiesButton", "Buddies", canvas, screens, panel).AddComponent<BuddiesButtonListener>();
        listener.mScreenManager = screens;
        listener.mBuddiesLoader = loader;
        return loader;
    }

    /// <summary>An inactive panel above the screen with its list of cells and a close button (HomeShop's too).</summary>
    public static GameObject Panel(string name, Type loader, string content, string cell, Transform canvas, ScreenManager screens, out LoopVerticalScrollRect scroller)
    {
        GameObject panel = Make.Obj(name, canvas, typeof(Image), loader);
        panel.AddComponent<StyledPanel>().skinData = HomeScene.Skin;
        RectTransform rect = (RectTransform)panel.transform;
        rect.anchoredPosition = new Vector2(0, 800);
        GameObject scroll = Make.Obj(name.Replace("Panel", "Scroll"), panel.transform);
        scroller = scroll.AddComponent<LoopVerticalScrollRect>();
        scroller.content = (RectTransform)Make.Obj(content, scroll.transform, typeof(VerticalLayoutGroup)).transform;
        scroller.prefabSource.prefabName = cell;
        HomeScene.Button(name + "CloseButton", panel.transform, null, StyledButton.ButtonType.Decline).onClick.AddListener(() => screens.GetOffScreen(rect));
        panel.SetActive(false);
        return panel;
    }

    public static GameObject OpenButton(string name, string label, Transform canvas, ScreenManager screens, GameObject panel)
    {
        Button button = HomeScene.Button(name, canvas, label, StyledButton.ButtonType.Info);
        button.onClick.AddListener(() => screens.GetOnScreen((RectTransform)panel.transform));
        return button.gameObject;
    }

    /// <summary>A row (rank, name, chips, badge) or, for a rank below 1, a separator; kept across scenes as an asset is.</summary>
    static void RegisterLeaderBoardCell()
    {
        GameObject go = Make.Cell("LeaderBoardCell", 100, typeof(LeaderBoardCell));
        if (go == null) return;
        LeaderBoardCell cell = go.GetComponent<LeaderBoardCell>();
        cell.mCell = Make.Obj("Row", go.transform);
        cell.mSaperator = Make.Image("Separator", go.transform).gameObject;
        cell.mPlayerRank = HomeScene.Text("Rank", cell.mCell.transform, "", StyledText.FontSize.headerFontSize);
        cell.mPlayerName = HomeScene.NameLabel("Name", cell.mCell.transform);
        cell.mPlayerChips = HomeScene.Text("Chips", cell.mCell.transform, "");
        cell.mPlayerBadge = Make.Image("Badge", cell.mCell.transform);
        cell.mSpriteAtlas = HomeScene.Atlas;
    }

    /// <summary>A buddy: name, picture and the button that invites or connects.</summary>
    static void RegisterBuddiesCell()
    {
        GameObject go = Make.Cell("BuddiesCell", 100, typeof(BuddiesCell));
        if (go == null) return;
        BuddiesCell cell = go.GetComponent<BuddiesCell>();
        cell.mPlayerName = HomeScene.NameLabel("Name", go.transform);
        cell.mPlayerImage = Make.Image("Picture", go.transform);
        cell.mInviteButton = HomeScene.Button("InviteButton", go.transform, "Play", StyledButton.ButtonType.PositiveButton);
        cell.mNormalColor = Color.white;
    }
}
