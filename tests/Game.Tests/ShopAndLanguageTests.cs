/*
 * Tests drive the game through HostTest's scripted commands ("click", "wait", "scene") and then
 * check scene objects found by path and the lines collected in Output. They cover the shop and its
 * purchases, which are declined unless UnityPurchasing.PaidForTests is set, and language loading,
 * where non-English text is drawn from device bitmaps that log a "DEVICE: createTextBitmap(...)"
 * line per request. The constructor clears two static fields so a test never inherits a store
 * controller or bitmap handlers from an earlier one. Tests that change a global flag or language
 * put it back in a finally block.
 */
using System.Linq;
using System.Reflection;
using com.rt.androidunityplugintext;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopAndLanguageTests : HostTest
{
    /// <summary>
    /// Each row gives a product id and the chips and sp it must add. The order matches the shop's
    /// rows: Content/0 is the $0.10 pack, Content/1 adds 1000 chips, and Content/2 is the "10
    /// pack".
    /// </summary>
    static readonly (string id, long chips, long sp)[] Packs = {
        ("0.1dollar_pack", 100, 0), ("1_pack", 1000, 0), ("10_pack", 20000, 100),
        ("12_pack", 25000, 500), ("50_pack", 150000, 1000), ("54_pack", 200000, 2000)
    };

    public ShopAndLanguageTests()
    {
        // Statics outlive the objects an earlier test dropped (without their OnDisable): Purchaser's store
        // and the text plugin's event handlers. Each test starts without them.
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // Setting the delegate field to null drops every subscriber at once, so no handler from a
        // destroyed object still runs.
        typeof(TextLibHelper).GetField("textBitmapCreated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>
    /// Start loads this JSON as the player, with 500 chips and tier 1. Tests that skip it get the
    /// default profile, which shows 5000 chips in the shop test.
    /// </summary>
    void SavedPlayer(string name)
    {
        PlayerPrefs.SetString("PlayerData", JsonUtility.ToJson(new PlayerData { mPlayerId = "p1-abc", mPlayerName = name, mPlayerImageUrl = "", mPlayerChips = 500, mPlayerTier = 1 }));
    }

    /// <summary>
    /// This matches by prefix, so "DEVICE: createTextBitmap" counts calls of every size and a toast
    /// counts however many times it was shown.
    /// </summary>
    int Count(string line) => Output.Count(l => l.StartsWith(line));

    [Fact]
    public void TheShopListsTheSixPacksAndAnUnpaidPurchaseFails()
    {
        Start("HomeScene");
        // The waits let the scene start and the shop panel finish opening before its rows are
        // read.
        Run("wait 0.2", "click ShopButton", "wait 0.5");

        Transform content = Find("ShopPanel/ShopScroll/Content").transform;
        Assert.Equal(6, content.childCount);
        Assert.Equal("10 pack", Get<Text>("Content/2/Title").text);
        Assert.Equal("$10.00", Get<Text>("Content/2/Price").text);
        Assert.Equal("$0.10", Get<Text>("Content/0/Price").text);

        // PaidForTests is off, so billing declines the purchase. The failure toast (its spacing
        // checked exactly) appears, the shop closes and the balance stays at the default 5000.
        Run("click Content/2/BuyButton", "wait 0.5");
        Assert.Contains("BILLING: purchase 10_pack declined (unpaid)", Output);
        Assert.Contains("TOAST:  Purchase Failed ", Output);
        Assert.Null(Find("ShopPanel"));
        Assert.Equal("5000", Get<Text>("PlayerChips").text);

        // Back on the home screen later, the store (kept from the first visit) still closes this visit's shop.
        Run("scene HomeScene", "wait 0.2", "click ShopButton", "wait 0.5", "click Content/0/BuyButton", "wait 0.5");
        // Two failure toasts in total show that the second visit's purchase was also reported,
        // through the store kept from the first visit.
        Assert.Equal(2, Count("TOAST:  Purchase Failed "));
        Assert.Null(Find("ShopPanel"));
    }

    [Fact]
    public void InHindiTheSettingsLabelsAreKeySpritesAndADevanagariNameGetsOneDynamicBitmap()
    {
        // Settings is static, so the language is set before Start for the scene to load in Hindi,
        // and restored in finally for later tests.
        Settings.Language = "HINDI";
        try {
            SavedPlayer("आशा");
            Start("HomeScene");
            Run("wait 0.2", "click SettingsButton", "wait 0.2");
            // Opening settings renders the language's 16 strings in one device call, and the
            // status labels become Images with key sprites instead of Text components.
            Assert.Equal(1, Count("DEVICE: createTextBitmap(16 strings)"));
            Assert.Null(Get<Text>("SoundStatus"));
            Assert.Equal("on", Host.TextKey(Get<Image>("SoundStatus").sprite));
            Assert.Equal("on", Host.TextKey(Get<Image>("MusicStatus").sprite));
            // Toggling the sound swaps the sprite to the "off" key rather than changing any text.
            Run("click SoundToggle", "wait 0.2");
            Assert.Equal("off", Host.TextKey(Get<Image>("SoundStatus").sprite));

            Run("click ProfileButton", "wait 0.5");
            Sprite name = Get<Image>("PlayerName").sprite, profile = Get<Image>("ProfileName").sprite;
            // The Devanagari name is rendered once, as a one-string call. The home label and the
            // profile label then share that texture and the same rect within it.
            Assert.Equal(1, Count("DEVICE: createTextBitmap(1 strings)"));
            Assert.Same(name.texture, profile.texture);
            Assert.Equal(name.rect, profile.rect);
        } finally {
            Settings.Language = "ENGLISH";
        }
    }

    [Fact]
    public void EveryPackCreditsItsOwnChipsAndPointsAndAnUnknownIdIsRefused()
    {
        UnityPurchasing.PaidForTests = true;
        try {
            SavedPlayer("Asha");
            Start("HomeScene");
            Run("wait 0.2");
            // This keeps the live PlayerData so each credit can be read right after the purchase
            // callback runs.
            PlayerData player = GameData.mGameData.mPlayerData;
            foreach (var (id, chips, sp) in Packs) {
                long before = player.mPlayerChips, beforeSp = player.mPlayerSp;
                Purchaser.Instance.Buy(id);
                Run("wait 0.3");
                // The balances build up cumulatively: from 500 chips and 0 sp, the six packs end
                // at 396600 chips and 3600 sp.
                Assert.Equal((before + chips, beforeSp + sp), (player.mPlayerChips, player.mPlayerSp));
            }
            Assert.Equal(6, Count("TOAST: Purchase Successful"));
            Assert.Equal("GOLD", Get<Image>("PlayerTier").sprite.name);

            // Through the shop: the balance text rolls from the old balance up to the new one.
            long old = player.mPlayerChips;
            // "wait 3" lets earlier balance animations finish. Content/1 is the 1_pack, bought
            // through the shop this time.
            Run("wait 3", "click ShopButton", "wait 0.5", "click Content/1/BuyButton", "wait 0.3");
            long shown = long.Parse(Get<Text>("PlayerChips").text);
            // After 0.3 s the shown balance lies strictly between the old and new values, which
            // shows that the text rolls rather than jumps.
            Assert.InRange(shown, old + 1, old + 999);
            Run("wait 3");
            Assert.Equal((old + 1000).ToString(), Get<Text>("PlayerChips").text);

            // Purchasing is set up again with a catalogue that holds only an id absent from Packs.
            // Buying it must show the unavailable toast and leave the chips unchanged.
            UnityPurchasing.Initialize(Purchaser.Instance, ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()).AddProduct("99_pack", ProductType.Consumable));
            Run("wait 0.1");
            Purchaser.Instance.Buy("99_pack");
            Run("wait 0.1");
            Assert.Contains("TOAST: Product Unavailable, Update App", Output);
            Assert.Equal(old + 1000, player.mPlayerChips);
        } finally {
            UnityPurchasing.PaidForTests = false;
        }
    }

    [Fact]
    public void APurchaseNotPaidChangesNothing()
    {
        // PaidForTests stays off, so all six purchases below must be declined.
        SavedPlayer("Asha");
        Start("HomeScene");
        Run("wait 0.2");
        // This serialises the player before the purchases so the whole record can be compared
        // afterwards, not just the chips.
        string saved = JsonUtility.ToJson(GameData.mGameData.mPlayerData);
        foreach (var pack in Packs) {
            Purchaser.Instance.Buy(pack.id);
            Run("wait 0.1");
        }
        Assert.Equal(6, Count("TOAST:  Purchase Failed "));
        Assert.Equal(saved, JsonUtility.ToJson(GameData.mGameData.mPlayerData));
        Assert.Equal("500", Get<Text>("PlayerChips").text);
    }

    [Fact]
    public void EachLanguageReadsItsOwnFileAndEnglishReadsNone()
    {
        Start("HomeScene");
        // English loads no table, so lookups return the fallback text and no bitmap is requested.
        LoadPreferences.instance.LoadPlayerPreferences("ENGLISH");
        Assert.True(LoadPreferences.instance.IsEnglish());
        Assert.Equal("Localized text not found", LocalizationManager.instance.GetLocalizedValue("hello"));
        Assert.Equal(0, Count("DEVICE: createTextBitmap"));

        // Each non-English language reads its own file and renders its 16 strings once: three
        // calls for three languages and none for English.
        foreach (var (language, hello) in new[] { ("TELUGU", "నమస్కారం!"), ("HINDI", "नमस्ते!"), ("MARATHI", "नमस्कार!") }) {
            LoadPreferences.instance.LoadPlayerPreferences(language);
            Assert.False(LoadPreferences.instance.IsEnglish());
            Assert.Equal(hello, LocalizationManager.instance.GetLocalizedValue("hello"));
        }
        Assert.Equal(3, Count("DEVICE: createTextBitmap(16 strings)"));
    }

    [Fact]
    public void OneDynamicBitmapPerTextReleasedWhenItsLastUserGoes()
    {
        Start("HomeScene");
        Transform canvas = Find("Canvas").transform;
        // Two name labels under the canvas are given the same text, so the second must reuse the
        // first one's bitmap.
        GameObject first = HomeScene.NameLabel("First", canvas), second = HomeScene.NameLabel("Second", canvas);
        first.GetComponent<DynamicTextTeset>().staticBmpCreated("नमस्ते");
        Run("wait 0.1");
        second.GetComponent<DynamicTextTeset>().staticBmpCreated("नमस्ते");
        Run("wait 0.1");

        Assert.Equal(1, Count("DEVICE: createTextBitmap(1 strings)"));
        Texture2D texture = first.GetComponent<Image>().sprite.texture;
        Assert.Same(texture, second.GetComponent<Image>().sprite.texture);
        // The texture outlives the first label, since the second still uses it, and is destroyed
        // with the last user. Unity's bool conversion is false for a destroyed object.
        Object.DestroyImmediate(first);
        Run("wait 0.1");
        Assert.True(texture);
        Object.DestroyImmediate(second);
        Run("wait 0.1");
        Assert.False(texture);
    }
}
