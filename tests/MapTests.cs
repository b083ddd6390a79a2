/*
 * Checks the island map and the level list: locked islands and purchase offers, the sound toggle,
 * floating islands, the banner and interstitial ads, store purchases and the level grid. Most
 * tests begin with Start, which skips the intro, while the intro test uses Program.Start directly.
 * A scene reloaded with Engine.LoadScene is given one frame before it is checked. Tap asserts that
 * a button is reachable before invoking it, so a dialog that covers other buttons makes a later
 * tap on them fail.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
    /// <summary>
    /// A locked island's button has grey as its normal colour and an open one has white.
    /// </summary>
    private static Color ColorOf(string path)
    {
        return Find(path).GetComponent<Button>().colors.normalColor;
    }

    [Fact]
    public void IslandTwoShowsItsToastUntilLevelFifteenIsOpen()
    {
        Start();
        Assert.Equal(Color.grey, ColorOf("IslandMap/Island2"));
        Tap("IslandMap/Island2");
        Assert.Equal("Pass level 14 of the green island to open this island.", TextOf("IslandMap/Toast/Message"));
        Assert.Equal(NAMES.SCENE_SECTION, Scene);

        // Index 14 is level 15 of island 1. Having it open is what passing level 14 means, and
        // that unlocks island 2.
        Progress.GetSection(1).Levels[14].State = true;
        Engine.LoadScene(NAMES.SCENE_SECTION);
        Engine.RunFrame();
        Assert.Equal(Color.white, ColorOf("IslandMap/Island2"));
        Tap("IslandMap/Island2", 2f);
        Assert.Equal(NAMES.SCENE_LEVEL, Scene);
        // The chosen island is read back from the store, so the tap saved it and did not only keep
        // it in memory.
        Assert.Equal(2, UserProfileUtils.Load<UserProgress>(NAMES.KEY_USER_PROGRESS).SectionIDCurrent);
    }

    /// <summary>
    /// Island 3 tries the purchase while the store declines by default, so a failure toast follows.
    /// Island 4 is only closed, so no toast text is ever set.
    /// </summary>
    [Theory]
    [InlineData(3, "Open the ice island for $0.99", "BtnBuy")]
    [InlineData(4, "Open the fire island for $0.99", "BtnClose")]
    public void IslandsThreeAndFourOfferAPurchaseUntilAllTheirLevelsAreOpen(int island, string price, string button)
    {
        Start();
        Tap("IslandMap/Island" + island);
        Assert.Equal("Show", State("IslandMap/DialogPurchase"));
        Assert.False(Program.Reachable(Find("IslandMap/Island1").GetComponent<Button>()));
        Assert.Equal(price, TextOf("IslandMap/DialogPurchase/TxtPrice"));
        Tap("IslandMap/DialogPurchase/" + button);
        Assert.Equal("Hide", State("IslandMap/DialogPurchase"));
        Assert.Equal(button == "BtnBuy" ? "The purchase did not go through." : null, TextOf("IslandMap/Toast/Message"));

        // With every level of the island open, the offer no longer appears and the tap goes on to
        // the level list.
        Progress.GetSection(island).Levels.ForEach(x => x.State = true);
        Tap("IslandMap/Island" + island, 2f);
        Assert.Equal(NAMES.SCENE_LEVEL, Scene);
    }

    [Fact]
    public void SoundToggleMutesTheGameAndIsSavedWithTheProgress()
    {
        Start();
        // The click sound is logged for this tap. Once muted, a later tap on an island logs no
        // sound at all.
        Tap("IslandMap/BtnSound");
        Assert.Contains("sound: Click", Log);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(NAMES.SPRITE_NAME_BUTTON_SOUND_OFF, Find("IslandMap/BtnSound").GetComponent<Image>().sprite.name);
        Assert.False(UserProfileUtils.Load<UserProgress>(NAMES.KEY_USER_PROGRESS).SoundOn);
        Log.Clear();
        Tap("IslandMap/Island1", 2f);
        Assert.DoesNotContain(Log, x => x.StartsWith("sound:"));
    }

    [Fact]
    public void IslandsFloat()
    {
        Start();
        // The anchored y changes within half a second as the islands float.
        float y = ((RectTransform)Find("IslandMap/Island1").transform).anchoredPosition.y;
        Engine.RunSeconds(0.5f);
        Assert.NotEqual(y, ((RectTransform)Find("IslandMap/Island1").transform).anchoredPosition.y);
    }

    [Fact]
    public void TheIntroShowsNoBannerAndSetsTheDragThresholdFromTheScreen()
    {
        Program.Start();
        Assert.Equal(NAMES.SCENE_INTRO, Scene);
        Assert.DoesNotContain("Appodeal: banner shown", Log);
        // The event system's drag threshold starts at 10 and has been replaced by a value taken
        // from the screen, which is 0 here.
        Assert.Equal(0, Find("EventSystem").GetComponent<EventSystem>().pixelDragThreshold);
    }

    [Fact]
    public void RemoveAdsWithTheStoreAsItIsFailsAndTheBannerStays()
    {
        Start();
        Assert.Contains("Appodeal: banner shown", Log);
        // The restore button starts hidden. A failed ad removal leaves the banner up and the
        // remove-ads button visible.
        Assert.False(Find("IslandMap/BtnRestorePurchase").activeSelf);
        Tap("IslandMap/BtnRemoveAds");
        Assert.Equal("The purchase did not go through.", TextOf("IslandMap/Toast/Message"));
        Assert.DoesNotContain("Appodeal: banner hidden", Log);
        Assert.True(Find("IslandMap/BtnRemoveAds").activeSelf);
    }

    [Fact]
    public void PaidPurchasesOpenIslandThreeAndRemoveTheAds()
    {
        Start();
        // From here on the store completes payments, so the island purchase and the ad removal
        // both succeed. The logged transaction is T1 at 0.99 USD.
        UnityPurchasing.AcceptPayment(true);
        Tap("IslandMap/Island3");
        Tap("IslandMap/DialogPurchase/BtnBuy");
        Assert.Equal("Ice island is open!", TextOf("IslandMap/Toast/Message"));
        Assert.Contains("DevToDev: real_payment transaction_id=T1, price=0.99, product_name=Ice island, currency=USD", Log);
        Assert.Contains(Log, x => x.StartsWith("Firebase: real_payment"));

        Tap("IslandMap/BtnRemoveAds");
        Assert.False(Find("IslandMap/BtnRemoveAds").activeSelf);
        // Only the latest banner line counts, since the banner was shown at start. It must still
        // be hidden after the level list loads.
        Assert.Equal("Appodeal: banner hidden", Log.Last(x => x.StartsWith("Appodeal: banner")));
        Tap("IslandMap/Island3", 2f);
        Assert.Equal(NAMES.SCENE_LEVEL, Scene);
        Assert.Equal("Appodeal: banner hidden", Log.Last(x => x.StartsWith("Appodeal: banner")));
    }

    [Fact]
    public void InterstitialPlaysAfterAWinOnceLevelSixIsOpenEverySecondGame()
    {
        // The first win of level 1-1 comes before level 6 is open and shows no interstitial. With
        // index 5, level 6, open, the second win shows one and the third skips it, so one is shown
        // every second game.
        Win();
        Assert.DoesNotContain("Appodeal: interstitial shown and closed", Log);
        Progress.GetSection(1).Levels[5].State = true;
        Win();
        Assert.Single(Log, "Appodeal: interstitial shown and closed");
        Assert.Equal("Show", State("GamePlay/DialogLevelComplete"));
        Win();
        Assert.Single(Log, "Appodeal: interstitial shown and closed");
    }

    [Fact]
    public void LevelListShowsTheIslandLocksLevelsAndGoesBack()
    {
        Start();
        // Selecting island 2 before the load picks its background and its analytics page. Of its
        // 30 buttons only the first is interactable, giving true then false.
        Progress.SectionIDCurrent = 2;
        Engine.LoadScene(NAMES.SCENE_LEVEL);
        Engine.RunFrame();
        Assert.Equal("level-bg-2", Find("LevelMenu/SectionBg").GetComponent<Image>().sprite.name);
        Assert.Contains("Firebase: show_page page=Levels, island=2", Log);
        Button[] levels = Find("LevelMenu/Grid").GetComponentsInChildren<Button>();
        Assert.Equal(30, levels.Length);
        Assert.Equal(new[] { true, false }, levels.Take(2).Select(x => x.interactable));
        Tap("LevelMenu/BtnBack", 2f);
        Assert.Equal(NAMES.SCENE_SECTION, Scene);
    }

    [Fact]
    public void SoundMenuInTheLevelListTogglesTheSound()
    {
        Start();
        Engine.LoadScene(NAMES.SCENE_LEVEL);
        Engine.RunFrame();
        // The sound button starts unreachable. Tap checks reachability, so after the two BtnMenu
        // taps it must be tappable.
        Assert.False(Program.Reachable(Find("LevelMenu/SoundMenu/BtnSound").GetComponent<Button>()));
        Tap("LevelMenu/BtnMenu");
        Tap("LevelMenu/BtnMenu");
        Tap("LevelMenu/SoundMenu/BtnSound");
        Assert.False(Progress.SoundOn);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(NAMES.SPRITE_NAME_BUTTON_SOUND_OFF, Find("LevelMenu/SoundMenu/BtnSound").GetComponent<Image>().sprite.name);
        Tap("LevelMenu/SoundMenu/BtnSound");
        Assert.True(Progress.SoundOn);
        Assert.Equal(1f, AudioListener.volume);
    }
}
