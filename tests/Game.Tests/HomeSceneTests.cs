/*
 * Checks the home screen from a cold start: a player saved in PlayerPrefs is shown with name,
 * chips, tier badge and picture, and the profile, settings, share, rate and quit panels respond to
 * clicks. Other tests cover a first run that makes a guest whose chips survive a reload, level
 * gain from XP, a STOMP frame that round-trips through StompHelper, and a modal that shows only
 * the buttons it is given. Each test builds its data first and then starts HomeScene, so the scene
 * reads whatever is already saved.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeSceneTests : HostTest
{
    /// <summary>
    /// Base64 PNG bytes that SavedPlayer writes to disk as the player's picture.
    /// </summary>
    const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==";

    /// <summary>A PlayerPrefs file holding a player, as an earlier run would have left it.</summary>
    void SavedPlayer(long chips, int tier)
    {
        Directory.CreateDirectory(DataFolder);
        string picture = Path.Combine(DataFolder, "me.png");
        File.WriteAllBytes(picture, Convert.FromBase64String(Png));
        var data = new PlayerData { mPlayerId = "p1-abc", mPlayerName = "Asha", mPlayerImageUrl = "file://" + picture, mPlayerChips = chips, mPlayerTier = tier };
        data.mCludoData.mPawnCaptured = 7;
        data.mCludoData.mWinsVsComputer = 3;
        // The whole PlayerData is saved as JSON under the PlayerData key, which the scene reads
        // when it starts.
        PlayerPrefs.SetString("PlayerData", JsonUtility.ToJson(data));
    }

    [Fact]
    public void TheHomeScreenShowsThePlayerAndItsPanelsWork()
    {
        SavedPlayer(1234, 3);
        Start("HomeScene");
        Run("wait 0.2");

        Assert.Equal("Asha", Get<Text>("PlayerName").text);
        Assert.Equal("1234", Get<Text>("PlayerChips").text);
        // A saved tier of 3 must show the sprite named GOLD, on the home screen and on the profile
        // badge.
        Assert.Equal("GOLD", Get<Image>("PlayerTier").sprite.name);
        Assert.Equal(1f, Get<Image>("PlayerImage").sprite.rect.width);

        Run("click ProfileButton", "wait 0.5");
        Assert.Equal("7", Get<Text>("PawnCaptured").text);
        Assert.Equal("3", Get<Text>("WinsVsComputer").text);
        Assert.Equal("GOLD", Get<Image>("ProfileBadge").sprite.name);

        Run("click SettingsButton", "click SoundToggle", "click MusicToggle");
        Assert.Equal("OFF", Get<Text>("SoundStatus").text);
        Assert.Equal("OFF", Get<Text>("MusicStatus").text);
        Assert.True(Find("SoundManager").GetComponents<AudioSource>()[2].mute);

        Run("click ShareButton", "click RateButton");
        // Share must raise a SEND intent and Rate must open the store URL; both are checked in the
        // captured output.
        Assert.Contains(Output, l => l.StartsWith("INTENT: android.intent.action.SEND"));
        Assert.Contains("OPEN URL: market://details?id=com.example.boardgame", Output);

        Run("click QuitButton");
        GameObject quitModal = Find("QuitButtonModal");
        Assert.Equal("Do You Want To Quit?", Get<Text>("Question").text);
        // Button2 on the quit modal must close it without quitting.
        Run("click Button2", "wait 0.5");
        Assert.False(quitModal.activeSelf);

        // A panel opened again while its close animation still runs stays open.
        ScreenManager screens = Get<ScreenManager>("ScreenManager");
        Animator slow = new GameObject("SlowPanel").AddComponent<Animator>();
        // Closing starts the close animation; reopening 0.1 s later, then letting that animation
        // end, must not deactivate the panel.
        screens.ClosePanel(slow);
        Run("wait 0.1");
        screens.OpenPanel(slow);
        slow.AddRule("Close", true, "End");   // where the close animation would have ended
        Run("wait 0.1");
        Assert.True(slow.gameObject.activeSelf);

        Run("click SinglePlayerButton");
        Assert.Equal(GameType.SinglePlayer, GameData.mGameData.mGameType);
        Assert.Contains("LOG: Changing Scene to:GameSelectionScene", Output);
    }

    [Fact]
    public void AFirstRunMakesAGuestWhoseChipsSurviveANewLoad()
    {
        Start("HomeScene");
        PlayerData guest = GameData.mGameData.mPlayerData;
        Assert.StartsWith("Guest", guest.mPlayerName);
        Assert.Contains("-", GameData.mGameData.getRdsid());

        guest.mPlayerChips = 777;
        GameData.mGameData.SaveChips();
        // Reset clears the engine but keeps the data folder, so the second Start must load the
        // same guest id and its saved chips.
        EngineLoop.Reset();
        Start("HomeScene");

        Assert.Equal(777, GameData.mGameData.getChips());
        Assert.Equal(guest.mPlayerId, GameData.mGameData.getRdsid());
        Assert.Equal("777", Get<Text>("PlayerChips").text);
    }

    [Fact]
    public void LevelsRiseOncePerHundredXp()
    {
        Start("HomeScene");
        var levels = new LevelManager();
        int raised = 0;
        levels.LevelIncrement += () => raised++;

        // 60 XP stays under 100, so no level is raised yet.
        levels.IncrXp(60);
        Assert.Equal(0, raised);
        // The total goes 60 + 150 = 210, which crosses 100 and 200: two raises, level 1 becomes 3,
        // and 10 XP is left over.
        levels.IncrXp(150);

        Assert.Equal(2, raised);
        Assert.Equal(3, levels.GetLevel());
        Assert.Equal(10f, levels.GetXp());
    }

    [Fact]
    public void AStompMessageGoesToAFrameAndBackUnchanged()
    {
        // The body holds a colon so the round trip also checks that body text is not split as a
        // header.
        var message = new StompHelper.StompMessage("SEND", "{\"TYPE\":\"CHAT\",\"m\":\"hi:there\"}");
        message["destination"] = "/exchange/up/king.logger";
        message["content-type"] = "application/json";

        StompHelper.StompMessage back = StompHelper.Deserialize(StompHelper.Serialize(message));

        Assert.Equal("SEND", back.Command);
        Assert.Equal(message.Body, back.Body);
        Assert.Equal("/exchange/up/king.logger", back["destination"]);
        Assert.Equal("application/json", back["content-type"]);
    }

    [Fact]
    public void AModalPanelShowsOnlyTheButtonsItIsGiven()
    {
        Start("HomeScene");
        GameObject home = Find("HomeScreenPanel");

        // The connection-failed panel uses the scene's ModalPanel and must enable only button1,
        // labelled OK.
        home.GetComponent<ConnectionFailedPanel>().ShowConnectionFailedPanel("Failed to connect.");

        ModalPanel modal = home.GetComponent<ModalPanel>();
        Assert.Equal("Failed to connect.", modal.question.text);
        Assert.True(modal.button1.gameObject.activeSelf);
        Assert.Equal("OK", modal.button1.GetComponentInChildren<Text>(true).text);
        Assert.False(modal.button2.gameObject.activeSelf);
        Assert.False(modal.button3.gameObject.activeSelf);
    }
}
