// Jobs M1 to M16: the main menu scene, driven as a player drives it through the example host.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test opens scene 0 through Play, often seeding PlayerPrefs in a setup lambda first. It then
/// drives menu objects with "Object Method args" commands, "wait seconds" and "key Name" strings,
/// and checks what is shown, the text, the logged calls and the stored prefs. The static helpers
/// below build the seeded starts that the daily bonus and energy tests share.
/// </summary>
public class MenuTests
{
    [Fact]
    public void M1_MenuOpensFromTheSavedState()
    {
        // The lambda seeds the saved values that the opened menu is checked against. Daily200 at 2
        // selects the red gift box, and Difficulty 1 lights the medium button only.
        Play.Scene(0, 0, () =>
        {
            PlayerPrefs.SetInt("PlayerCurrency", 1234);
            PlayerPrefs.SetInt("PlayerStars", 7);
            PlayerPrefs.SetInt("Daily200", 2);
            PlayerPrefs.SetInt("Difficulty", 1);
        });
        Assert.Equal("1234", Play.Text("CoinsText"));
        Assert.Equal("7", Play.Text("StarsText"));
        Assert.True(Play.Shown("RedGiftBox"));
        Assert.False(Play.Shown("BlueGiftBox"));
        Assert.True(Play.Shown("MediumOn") && Play.Shown("EasyOff") && !Play.Shown("EasyOn"));
        Assert.True(Play.Shown("MainmenuPanel"));

        // Daily200 at 1 flips the gift to blue. That holds even when LoadMainmenu is reached with
        // activateLevelSelect set, so MainmenuPanel still comes up in that path.
        Play.Scene(0, 0, () => PlayerPrefs.SetInt("Daily200", 1));
        Mainmenu.activateLevelSelect = true;
        Play.Do("GameManager LoadMainmenu");
        Assert.True(Play.Shown("BlueGiftBox") && !Play.Shown("RedGiftBox"));
    }

    [Fact]
    public void M1_ComingBackFromALevelOpensTheLevelList()
    {
        Play.Scene(0);
        // The static flag set before a plain scene reload makes the level list open in place of
        // the main menu. The short wait lets the start-up code run before panels are read.
        Mainmenu.activateLevelSelect = true;
        Engine.LoadScene(0);
        Play.Do("wait 0.05");
        Assert.True(Play.Shown("LevelsPanel"));
        Assert.False(Play.Shown("MainmenuPanel"));
    }

    [Fact]
    public void M2_LevelPagesAndLevelChoice()
    {
        // FirstPlay is seeded to 1 here. M3 leaves it unset and sees the difficulty panel on its
        // first LoadLevelSelection.
        Play.Scene(0, 0, () => PlayerPrefs.SetInt("FirstPlay", 1));
        // Pages run 0 to 2. On page 1 both buttons show; on page 2 Next hides; back on page 0
        // Previous hides.
        Play.Do("GameManager LoadLevelSelection", "GameManager NextLevelCanvas");
        Assert.True(Play.Shown("LevelsPart1") && !Play.Shown("LevelsPart0") && Play.Shown("PreviousButton"));
        Play.Do("GameManager NextLevelCanvas");
        Assert.True(Play.Shown("LevelsPart2") && !Play.Shown("NextButton"));
        Play.Do("GameManager PreviousLevelCanvas", "GameManager PreviousLevelCanvas");
        Assert.True(Play.Shown("LevelsPart0") && Play.Shown("NextButton") && !Play.Shown("PreviousButton"));

        // Choosing a level first shows the loading panel with exactly one tip active. The level
        // scene only replaces it after about a second.
        Play.Get<Mainmenu>("GameManager").SelectLevel(21);
        Assert.True(Play.Shown("LoadingPanel"));
        Assert.Single(Array.FindAll(Play.Get<TipsManager>("LoadingPanel").tips, t => t.activeSelf));
        Play.Do("wait 1.1");
        // Level 21 lands in scene 2, while level 19 below lands in scene 1. The HUD values are
        // then compared with the Scenes tables at index 21.
        Assert.Equal(2, Engine.loadedScene);
        Assert.Equal("" + Scenes.levelArrows[21], Play.Text("ArrowsText"));
        Assert.Equal(Scenes.levelLives[21], Play.Get<Slider>("PlayerHealthSlider").maxValue);
        // After the wait the countdown has already ticked below its full minute count. For a 5
        // minute level the text starts with "4:".
        Assert.StartsWith((Scenes.levelMinutes[21] - 1) + ":", Play.Text("TimerText"));

        Play.Scene(0);
        Play.Do("GameManager SelectLevel 19", "wait 0.05");
        Assert.Equal(1, Engine.loadedScene);
    }

    [Fact]
    public void M3_DifficultyIsAskedOnceAndSetsTheEnemiesStats()
    {
        // No Difficulty or FirstPlay is seeded here, so the first trip to level selection puts up
        // the difficulty panel with the main camera hidden.
        Play.Scene(0);
        Play.Do("GameManager LoadLevelSelection");
        Assert.True(Play.Shown("DifficultyPanel"));
        Assert.False(Play.Shown("Main Camera"));
        // Index 2 is stored as Difficulty 2 and lights HardOn. The panel closes and the camera
        // returns.
        Play.Do("GameManager SelectDifficulty 2");
        Assert.Equal(2, PlayerPrefs.GetInt("Difficulty"));
        Assert.True(Play.Shown("HardOn") && !Play.Shown("EasyOn") && Play.Shown("Main Camera") && !Play.Shown("DifficultyPanel"));

        // Once a difficulty is stored, later trips to level selection skip the panel.
        Play.Do("GameManager LoadMainmenu", "GameManager LoadLevelSelection");
        Assert.False(Play.Shown("DifficultyPanel"));

        // At difficulty 2, Enemy1 in level 0 gets fire delay 3.5, speed 0.9 and knife damage 7.
        Play.Do("GameManager SelectLevel 0", "wait 0.1");
        EnemyController enemy = Play.Get<EnemyController>("Enemy1");
        Assert.Equal(3.5f, enemy.fireDelay);
        Assert.Equal(0.9f, enemy.normalSpeed);
        Assert.Equal(7, enemy.knifeAtHand.GetComponent<KnifeDamage>().damage);
        // The shared arrow prefab keeps the last enemy's value: Enemy2 is of type Enemy1.
        Assert.Equal(8, enemy.arrowPrefab.GetComponent<Arrow>().enemyArrowDamage);
    }

    [Fact]
    public void M4_MenuRewards()
    {
        Play.Scene(0);
        // With the ad controller in its default mode, each showVideo argument opens its matching
        // reward panel directly.
        Play.Do("GameManager showVideo coin");
        Assert.True(Play.Shown("CoinsAddedPanel"));
        Play.Do("GameManager showVideo star");
        Assert.True(Play.Shown("StarsAddedPanel"));
        // From empty prefs, these three rewards together leave 700 coins, and the coin text
        // refreshes to match. The star text reads 5.
        Play.Do("GameManager VideoGetCoins", "GameManager VideoGetStars", "GameManager Givetowhundred");
        Assert.Equal(700, PlayerPrefs.GetInt("PlayerCurrency"));
        Assert.Equal("700", Play.Text("CoinsText"));
        Assert.Equal("5", Play.Text("StarsText"));

        // switchicons shows the red box. GrantedCoins turns it blue and stores Daily200 as 1.
        Play.Do("GameManager switchicons");
        Assert.True(Play.Shown("RedGiftBox") && !Play.Shown("BlueGiftBox"));
        Play.Do("GameManager GrantedCoins");
        Assert.True(Play.Shown("BlueGiftBox") && !Play.Shown("RedGiftBox"));
        Assert.Equal(1, PlayerPrefs.GetInt("Daily200"));

        // With 700 coins, GiveRewarded raises the not-enough-coins box. ShowRewardedAd 1 dismisses
        // it.
        Play.Do("GameManager GiveRewarded");
        Assert.True(Play.Shown("NotEnoughCoinsBox"));
        Play.Do("GameManager ShowRewardedAd 1");
        Assert.False(Play.Shown("NotEnoughCoinsBox"));
    }

    [Fact]
    public void M5_MenuPanels()
    {
        Play.Scene(0);
        // Opening a panel also logs an ad call.
        Play.Do("GameManager OpenPanel SettingsPanel");
        Assert.True(Play.Shown("SettingsPanel"));
        Assert.True(Play.Logged("ShowChangeSceneAD"));
        Play.Do("GameManager ClosePanel SettingsPanel", "GameManager OpenpanelAfteradd RewardedVideoPanel");
        Assert.False(Play.Shown("SettingsPanel"));
        Assert.True(Play.Shown("RewardedVideoPanel"));

        Play.Do("GameManager InAppPurchase");
        Assert.True(Play.Shown("InAppPurchasePanel") && !Play.Shown("MainmenuPanel") && !Play.Shown("MainArcher"));
        Play.Do("GameManager LoadMainmenu");
        Assert.True(Play.Shown("MainmenuPanel") && !Play.Shown("InAppPurchasePanel") && Play.Shown("MainArcher"));
        // Only two taps are counted, from the purchase screen and the return to the main menu.
        Assert.Equal(2, Play.Get<AudioSource>("GameManager").played.FindAll(c => c.name == "tap").Count);

        // SoundButton stores SoundStatus 0. While muted, LoadMainmenu adds nothing, so the played
        // list stays at the same two clips.
        Play.Do("GameManager SoundButton", "GameManager LoadMainmenu");
        Assert.Equal(0, PlayerPrefs.GetInt("SoundStatus"));
        Assert.Equal(2, Play.Get<AudioSource>("GameManager").played.Count);
        // A second press turns the static soundStatus back on.
        Play.Do("GameManager SoundButton");
        Assert.True(Settings.soundStatus);

        Play.Do("GameManager ExitGame");
        Assert.True(Play.Shown("ExitPanel") && !Play.Shown("MainmenuPanel"));
        Play.Do("GameManager feedback");
        Assert.True(Play.Shown("FeedbackPanel"));
        // Backrrward closes the daily bonus panel and brings the main menu back.
        Play.Do("GameManager OpenPanel DailyBonusPanel", "GameManager Backrrward");
        Assert.True(!Play.Shown("DailyBonusPanel") && Play.Shown("MainmenuPanel"));
        // The archer is hidden by hand so that MainarcherEnable is seen turning it back on.
        Play.Obj("MainArcher").SetActive(false);
        Play.Do("GameManager MainarcherEnable");
        Assert.True(Play.Shown("MainArcher"));
    }

    [Fact]
    public void M6_PurchasesAreAskedOfTheStoreAndUnpaidGivesNothing()
    {
        // The store answers Failed unless told otherwise. Every purchase below must therefore
        // leave the seeded 100 coins and the RemoveAds key untouched.
        Play.Scene(0, 0, () => PlayerPrefs.SetInt("PlayerCurrency", 100));
        Assert.Equal("¥6", Play.Text("BundlePrice1"));
        Assert.Equal("¥198", Play.Text("BundlePrice7"));
        // Packs 1 to 7 map to product ids. Pack 1 asks for coins1000 and pack 7 for coins100000,
        // as the log lines show.
        for (int pack = 1; pack <= 7; pack++) Play.Do("GameManager BuyCoins " + pack);
        Play.Do("GameManager RemoveAd");
        Assert.True(Play.Logged("Store purchase coins1000: Failed") && Play.Logged("Store purchase coins100000: Failed"));
        Assert.True(Play.Logged("Store purchase removeads: Failed"));
        Assert.Equal(100, PlayerPrefs.GetInt("PlayerCurrency"));
        Assert.False(PlayerPrefs.HasKey("RemoveAds"));

        PlayerPrefs.SetInt("EnergyBar", 5);
        // Buying energy through the store fails the same way and leaves the seeded 5 bars.
        Play.Do("Energy ShowPreview 2", "Energy AddPreviewBar", "Energy Purchase");
        Assert.True(Play.Logged("Store purchase energybar: Failed"));
        Assert.Equal(5, PlayerPrefs.GetInt("EnergyBar"));
    }

    [Fact]
    public void M6_PaidPurchasesGiveTheirGoods()
    {
        Play.Scene(0);
        // The store now answers every purchase as paid. Pack 2 then adds 1600 coins to an empty
        // purse, and RemoveAd stores RemoveAds 1.
        UnityEngine.Purchasing.Store.AnswerPaid(true);
        Play.Do("GameManager BuyCoins 2", "GameManager RemoveAd");
        Assert.Equal(1600, PlayerPrefs.GetInt("PlayerCurrency"));
        Assert.Equal("1600", Play.Text("CoinsText"));
        Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
        PlayerPrefs.SetInt("EnergyBar", 4);
        // Starting from 4 bars, the energy is expected to reach 6 once these purchase calls have
        // run.
        Play.Do("Energy ShowPreview 2", "Energy BuyProduct 2");
        Play.Get<InAppPurchaseScript>("InAppPurchase").BuyProduct(2);
        Assert.Equal(6, PlayerPrefs.GetInt("EnergyBar"));
    }

    [Fact]
    public void M7_RateAndMoreGamesOpenTheirAddresses()
    {
        Play.Scene(0);
        Play.Do("GameManager rateIt", "GameManager MoreGames");
        Assert.True(Play.Logged("OpenURL: https://itunes.apple.com/us/app/example-app/id1000000001?ls=1&mt=8"));
        Assert.True(Play.Logged("OpenURL: https://itunes.apple.com/us/developer/example-studio/id1000000002?mt=8"));
    }

    [Fact]
    public void M8_ShopShowsLocksStarNeedsPricesAndTheEquippedItem()
    {
        // 30 stars unlocks bows up to 3. Bow 4 stays locked, its button is disabled and its label
        // shows the 35 stars it needs.
        Play.Scene(0, 0, () =>
        {
            PlayerPrefs.SetInt("PlayerStars", 30);
            PlayerPrefs.SetInt("PlayerCurrency", 1200);
        });
        Assert.False(Play.Shown("BowLock3"));
        Assert.True(Play.Shown("BowLock4"));
        Assert.Equal("需达 35", Play.Text("BowStars4"));
        Assert.False(Play.Get<Button>("Bow4").interactable);
        Assert.True(Play.Get<Button>("Bow3").interactable);
        Assert.Equal("1000金币", Play.Text("BowPrice1"));
        // A price label is white when the purse covers it and red otherwise. 1200 coins covers bow
        // 1 at 1000 but not bow 2, which M9 shows costing 1500.
        Assert.Equal(Color.white, Play.Get<Text>("BowPrice1").color);
        Assert.Equal(Color.red, Play.Get<Text>("BowPrice2").color);
        // Index 0 of bows, arrows and characters starts owned and equipped, so its label shows the
        // equipped text in place of a price.
        Assert.Equal("装备", Play.Text("BowPrice0"));
        Assert.Equal("装备", Play.Text("ArrowPrice0"));
        Assert.Equal("装备", Play.Text("CharacterPrice0"));
        Assert.Equal(1, PlayerPrefs.GetInt("bowPurchaseStatus0"));
        Assert.Equal(1, PlayerPrefs.GetInt("EuippedArrowNo0"));
        Assert.True(Play.Shown("BowModel0") || !Play.Shown("UpgradeArcher"));
        Assert.True(Play.Obj("BowModel0").activeSelf);
        Play.Do("GameManager ShopButton", "GameManager BowsPanel");
        Assert.True(Play.Obj("BowStars4").activeInHierarchy);
        // The star video lifts 30 stars past the 35 needed, and the bow 4 requirement label is
        // hidden.
        Play.Do("GameManager VideoGetStars");
        Assert.False(Play.Obj("BowStars4").activeInHierarchy);
    }

    [Fact]
    public void M9_ShopBuysAndEquipsAndTheLevelUsesIt()
    {
        Play.Scene(0, 0, () =>
        {
            PlayerPrefs.SetInt("PlayerStars", 100);
            PlayerPrefs.SetInt("PlayerCurrency", 5000);
        });
        // Selecting an unowned bow you can afford asks for confirmation. Confirming takes the
        // price (5000 - 1500 = 3500), marks the bow owned and offers to equip it.
        Play.Do("GameManager ShopButton", "GameManager BowsPanel", "GameManager SelectBow 2");
        Assert.True(Play.Shown("ConfirmationPanel"));
        Play.Do("GameManager PurchaseSelection");
        Assert.Equal(3500, PlayerPrefs.GetInt("PlayerCurrency"));
        Assert.Equal(1, PlayerPrefs.GetInt("bowPurchaseStatus2"));
        Assert.True(Play.Shown("EquipPanel") && Play.Shown("BowAcceptButton"));
        // Equipping moves the equipped flag from bow 0 to bow 2 and swaps the shown bow model.
        Play.Do("GameManager acceptCurrentBow");
        Assert.Equal(1, PlayerPrefs.GetInt("EuippedBowNo2"));
        Assert.Equal(0, PlayerPrefs.GetInt("EuippedBowNo0"));
        Assert.True(Play.Obj("BowModel2").activeSelf && !Play.Obj("BowModel0").activeSelf);
        Assert.Equal("装备", Play.Text("BowPrice2"));

        // Arrow 3 costs 1300, leaving 2200. Character 1 below costs 800, leaving 1400.
        Play.Do("GameManager ArrowsPanel", "GameManager SelectArrow 3", "GameManager PurchaseSelection", "GameManager acceptCurrentArrow");
        Assert.Equal(3500 - 1300, PlayerPrefs.GetInt("PlayerCurrency"));
        Assert.Equal(1, PlayerPrefs.GetInt("EuippedArrowNo3"));

        Play.Do("GameManager CharactersPanel", "GameManager SelectCharacter 1", "GameManager PurchaseSelection", "GameManager acceptCurrentCharacter");
        Assert.Equal(2200 - 800, PlayerPrefs.GetInt("PlayerCurrency"));
        Assert.True(Play.Obj("CharacterModel1").activeSelf);

        // Bow 8 costs more than the 1400 coins left, so the coins box shows and no confirmation
        // opens.
        Play.Do("GameManager BowsPanel", "GameManager SelectBow 8");
        Assert.True(Play.Shown("NotEnoughCoinsBox"));
        Assert.False(Play.Shown("ConfirmationPanel"));
        // GrantCoins adds 500. The purse then holds exactly 17000, the price of bow 8, and buying
        // it leaves 0.
        PlayerPrefs.SetInt("PlayerCurrency", 17000 - 500);
        Play.Do("GameManager GrantCoins", "GameManager BowsPanel", "GameManager SelectBow 8", "GameManager PurchaseSelection", "GameManager acceptCurrentBow");
        Assert.Equal(1, PlayerPrefs.GetInt("bowPurchaseStatus8"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerCurrency"));

        // Equipped choices carry into the level. Bow 8 sets throw force 2300, and arrow 3 selects
        // arrowsTPrefab[3].
        Play.Do("GameManager BacktoPreviousPanel", "GameManager SelectLevel 0", "wait 0.1");
        CustomControls player = Play.Get<CustomControls>("Player");
        Assert.Equal(2300f, player.throwForce);
        Assert.Same(player.arrowsTPrefab[3], player.arrowPrefab);
    }

    [Fact]
    public void M9_CancelUnequipAndBack()
    {
        Play.Scene(0, 0, () =>
        {
            PlayerPrefs.SetInt("PlayerStars", 100);
            PlayerPrefs.SetInt("PlayerCurrency", 5000);
        });
        // Cancelling hides the confirmation and the selection marker, buys nothing and keeps the
        // 5000 coins.
        Play.Do("GameManager ShopButton", "GameManager BowsPanel", "GameManager SelectBow 1", "GameManager CancelPurchase");
        Assert.False(Play.Shown("ConfirmationPanel") || Play.Obj("BowSelected1").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("bowPurchaseStatus1"));
        Assert.Equal(5000, PlayerPrefs.GetInt("PlayerCurrency"));
        Play.Do("GameManager SelectArrow 1", "GameManager CancelPurchase");
        // After the arrow cancel, the two static selection indices are expected to sum to 0.
        Assert.Equal(0, WeaponUpgrades.selectedBowNo + WeaponUpgrades.selectedArrowNo);

        // Selecting the bow already equipped shows the equipped message in place of a dialog.
        Play.Do("GameManager SelectBow 0");
        Assert.True(Play.Shown("ShopMsgText") && Play.Text("ShopMsgText") == "已装备");
        // Marking bow 1 owned in prefs makes selecting it open the equip panel with no purchase.
        // UnEquipWeapon closes that panel, and bow 0 stays equipped.
        PlayerPrefs.SetInt("bowPurchaseStatus1", 1);
        Play.Do("GameManager SelectBow 1");
        Assert.True(Play.Shown("EquipPanel"));
        Play.Do("GameManager UnEquipWeapon");
        Assert.False(Play.Shown("EquipPanel"));
        Assert.Equal(1, PlayerPrefs.GetInt("EuippedBowNo0"));

        Play.Do("GameManager BacktoPreviousPanel");
        Assert.True(!Play.Shown("ShopPanel") && Play.Shown("MainmenuPanel") && Play.Shown("MainArcher"));
    }

    [Fact]
    public void M10_WeaponVideosCountAndOfferTheTopTier()
    {
        Play.Scene(0);
        // Index 2 counts into Arrowvideo and shows the count. Both video buttons then lock, and
        // the bow video timer shows.
        Play.Do("GameManager videoRewardWeapon 2");
        Assert.Equal(1, PlayerPrefs.GetInt("Arrowvideo"));
        Assert.Equal("1", Play.Text("ArrowVideos"));
        Assert.False(Play.Get<Button>("BowVideoButton").interactable || Play.Get<Button>("ArrowVideoButton").interactable);
        Assert.True(Play.Shown("BowVideoTimer"));
        // The lock lasts 300 seconds. At 299 seconds the button is still disabled; 1.1 seconds
        // later both buttons work again.
        Play.Do("wait 299");
        Assert.False(Play.Get<Button>("BowVideoButton").interactable);
        Play.Do("wait 1.1");
        Assert.True(Play.Get<Button>("BowVideoButton").interactable && Play.Get<Button>("ArrowVideoButton").interactable);

        // Seeded at 39, this video is the 40th. It offers bow 8 for nothing, so buying and
        // equipping it leave the purse at 0.
        PlayerPrefs.SetInt("Arrowvideo", 39);
        Play.Do("GameManager BowsPanel", "GameManager videoRewardWeapon 2");
        Assert.True(Play.Shown("ConfirmationPanel"));
        Play.Do("GameManager PurchaseSelection", "GameManager acceptCurrentBow");
        Assert.Equal(1, PlayerPrefs.GetInt("EuippedBowNo8"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerCurrency"));

        // Index 3 counts into Bowvideo. Its 50th view offers arrow 8, and three weapon videos have
        // been counted by the end.
        PlayerPrefs.SetInt("Bowvideo", 49);
        Play.Do("GameManager ArrowsPanel", "GameManager videoRewardWeapon 3");
        Assert.Equal("50", Play.Text("BowVideos"));
        Play.Do("GameManager PurchaseSelection", "GameManager acceptCurrentArrow");
        Assert.Equal(1, PlayerPrefs.GetInt("EuippedArrowNo8"));
        Assert.Equal(3, PlayerPrefs.GetInt("TotalAdsWatched"));
    }

    [Fact]
    public void M11_GrantsAndResetEveryUpgrade()
    {
        Play.Scene(0);
        // The grants give 50 stars and 500 coins. Key D leaves the coins alone here.
        Play.Do("GameManager GrantStars", "GameManager GrantCoins");
        Assert.Equal(50, PlayerPrefs.GetInt("PlayerStars"));
        Assert.Equal(500, PlayerPrefs.GetInt("PlayerCurrency"));
        Play.Do("key D");
        Assert.Equal(500, PlayerPrefs.GetInt("PlayerCurrency"));
        // 50 stars unlock bows through 6, and bow 7 stays locked.
        Assert.Equal("50", Play.Text("ShopStarsText"));
        Assert.False(Play.Shown("BowLock6"));
        Assert.True(Play.Shown("BowLock7"));

        // Bow 3 and character 1 are set as owned and equipped by hand, so the reset can be seen
        // undoing both.
        PlayerPrefs.SetInt("bowPurchaseStatus3", 1);
        PlayerPrefs.SetInt("EuippedBowNo3", 1);
        PlayerPrefs.SetInt("EuippedBowNo0", 0);
        PlayerPrefs.SetInt("characterPurchaseStatus1", 1);
        PlayerPrefs.SetInt("EuippedCharacterNo1", 1);
        PlayerPrefs.SetInt("EuippedCharacterNo0", 0);
        // The reset zeroes stars, coins and the bought items, and puts index 0 back as equipped.
        // With no stars left, bow 1 is locked again.
        Play.Do("GameManager ResetEveryUpgrade");
        Assert.Equal(0, PlayerPrefs.GetInt("characterPurchaseStatus1") + PlayerPrefs.GetInt("EuippedCharacterNo1"));
        Assert.Equal(1, PlayerPrefs.GetInt("EuippedCharacterNo0"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerStars") + PlayerPrefs.GetInt("PlayerCurrency"));
        Assert.Equal(0, PlayerPrefs.GetInt("bowPurchaseStatus3") + PlayerPrefs.GetInt("EuippedBowNo3"));
        Assert.Equal(1, PlayerPrefs.GetInt("EuippedBowNo0"));
        Assert.True(Play.Shown("BowLock1"));
    }

    [Fact]
    public void M12_DailyBonusFirstDayAndClaim()
    {
        Play.Scene(0);
        // With no saved streak, the bonus panel opens on its own with day 1 selected and enlarged
        // to 1.2.
        Play.Do("wait 0.05");
        Assert.True(Play.Shown("DailyBonusPanel"));
        DailyBonusItem day1 = Play.Get<DailyBonusItem>("Day1");
        Assert.Equal(DailyBonusItem.State.Selected, day1.state);
        Assert.Equal(1.2f, day1.transform.localScale.x);
        Assert.Equal("第1天", Play.Text("Day1Title"));
        // Claiming day 1 gives 100 coins and sets Daily200 to 2. The claim time is stored as Unix
        // seconds within two seconds of now.
        Play.Do("DailyBonus Claim");
        Assert.Equal(100, PlayerPrefs.GetInt("PlayerCurrency"));
        Assert.Equal(2, PlayerPrefs.GetInt("Daily200"));
        Assert.Equal(DailyBonusItem.State.Awarded, day1.state);
        Assert.InRange(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds - PlayerPrefs.GetInt("LastReward"), -2, 2);
    }

    /// <summary>
    /// This is the current time as whole Unix seconds, the same unit as LastReward and EnergyTimer.
    /// </summary>
    static int Now { get { return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds; } }

    /// <summary>
    /// This seeds a claim made a number of whole 24-hour periods ago. DayLater(3, 1) stores streak
    /// day 3 with a claim time 86400 seconds back.
    /// </summary>
    static void DayLater(int streakDay, int daysPassed) { ClaimedAt(streakDay, Now - daysPassed * 86400); }

    /// <summary>
    /// The scene is opened with the streak day and last claim time already saved, so start-up code
    /// reads them.
    /// </summary>
    static void ClaimedAt(int streakDay, int lastReward)
    {
        Play.Scene(0, 0, () =>
        {
            PlayerPrefs.SetInt("DailyBonus", streakDay);
            PlayerPrefs.SetInt("LastReward", lastReward);
        });
    }

    [Theory]
    [InlineData("Asia/Shanghai", 5)]
    [InlineData("America/Los_Angeles", 20)]
    public void M12_DailyStreakCountsTheLocalCalendar(string zone, int hour)
    {
        // TZ is swapped for the test and the zone cache cleared, so DateTime.Now and the menu use
        // that zone. The finally block restores both so later tests keep the machine's zone.
        string tz = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", zone);
        TimeZoneInfo.ClearCachedData();
        try
        {
            // The hours sit near the two ends of the day. 05:00 yesterday in Shanghai still falls
            // on the previous day in UTC, and 20:00 yesterday in Los Angeles already falls on
            // today in UTC. Only a local calendar count gives exactly one day in both cases.
            DateTime yesterday = DateTime.Now.Date.AddDays(-1).AddHours(hour);
            // Streak day 3 claimed on the previous local date makes day 4 the selectable one.
            ClaimedAt(3, (int)new DateTimeOffset(yesterday).ToUnixTimeSeconds());
            Assert.Equal(DailyBonusItem.State.Selected, Play.Get<DailyBonusItem>("Day4").state);
            Assert.True(Play.Shown("DailyBonusPanel"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", tz);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void M12_DailyStreakCountsCalendarDays()
    {
        // A day after streak day 3, day 3 shows awarded, day 4 selected and day 5 still
        // unselected. Claiming pays 300 coins and advances the streak to 4.
        DayLater(3, 1);
        // The scene is reloaded and stepped by one frame before the item states are read.
        Engine.LoadScene(0);
        Engine.Frame(Program.FrameLength);
        Assert.Equal(DailyBonusItem.State.Awarded, Play.Get<DailyBonusItem>("Day3").state);
        Assert.Equal(DailyBonusItem.State.Selected, Play.Get<DailyBonusItem>("Day4").state);
        Assert.Equal(DailyBonusItem.State.Unselected, Play.Get<DailyBonusItem>("Day5").state);
        Play.Do("DailyBonus Claim");
        Assert.Equal(300, PlayerPrefs.GetInt("PlayerCurrency"));
        Assert.Equal(4, PlayerPrefs.GetInt("DailyBonus"));

        // Claiming day 3 equips arrow 1, and claiming day 5 equips bow 1.
        DayLater(2, 1);
        Play.Do("DailyBonus Claim");
        Assert.Equal(1, PlayerPrefs.GetInt("EuippedArrowNo1"));
        DayLater(4, 1);
        Play.Do("DailyBonus Claim");
        Assert.Equal(1, PlayerPrefs.GetInt("EuippedBowNo1"));

        // A three-day gap breaks the streak, and day 1 is offered again.
        DayLater(5, 3);
        Assert.Equal(DailyBonusItem.State.Selected, Play.Get<DailyBonusItem>("Day1").state);
        // A streak value of 10 claimed the next day leaves DailyBonus at 1.
        DayLater(10, 1);
        Play.Do("DailyBonus Claim");
        Assert.Equal(1, PlayerPrefs.GetInt("DailyBonus"));

        // A claim already made today changes nothing, and the panel stays hidden.
        DayLater(6, 0);
        Assert.Equal(6, PlayerPrefs.GetInt("DailyBonus"));
        Assert.False(Play.Shown("DailyBonusPanel"));
    }

    /// <summary>
    /// A bar point counts as full when its image is coloured green.
    /// </summary>
    static bool Full(string bar) { return Play.Get<Image>(bar).color == Color.green; }

    [Fact]
    public void M13_EnergyIsSpentAndRefillsOverTime()
    {
        // The menu starts with bar point 6 full, so the seventh bar is filled. Key T spends one,
        // leaving 6 bars, and point 6 turns non-green.
        Play.Scene(0);
        Play.Do("wait 0.05");
        Assert.True(Full("EnergyBarPoint6"));
        Play.Do("key T");
        Assert.Equal(6, PlayerPrefs.GetInt("EnergyBar"));
        Assert.False(Full("EnergyBarPoint6"));
        Assert.True(Full("EnergyBarPoint5"));
        // Each bar takes 90 seconds to return. One second into the countdown the timer reads
        // 00:01:29.
        Play.Do("wait 1.1");
        Assert.Equal("Next Energy: 00:01:29", Play.Text("EnergyTimerText"));
        // One bar spent and 91 seconds waited bring the count back to 6.
        Play.Do("Energy ConsumeEnergy", "wait 91");
        Assert.Equal(6, PlayerPrefs.GetInt("EnergyBar"));
    }

    /// <summary>
    /// This seeds a saved bar count and an energy timer that many seconds in the past, as if the
    /// game had been closed that long.
    /// </summary>
    static void Away(int bars, int seconds)
    {
        Play.Scene(0, 0, () =>
        {
            PlayerPrefs.SetInt("EnergyBar", bars);
            PlayerPrefs.SetInt("EnergyTimer", Now - seconds);
        });
    }

    [Fact]
    public void M13_BarsEarnedWhileClosedAreAddedAtStart()
    {
        // 200 seconds away is two full 90-second periods plus 20 seconds. 3 bars become 5, and the
        // countdown resumes at 70 seconds, showing 00:01:09 after the wait.
        Away(3, 200);
        Assert.Equal(5, PlayerPrefs.GetInt("EnergyBar"));
        Play.Do("wait 1.1");
        Assert.Equal("Next Energy: 00:01:09", Play.Text("EnergyTimerText"));

        // 40 seconds is less than one period, so no bar is added, and 50 seconds remain, showing
        // 00:00:49 after the wait.
        Away(3, 40);
        Assert.Equal(3, PlayerPrefs.GetInt("EnergyBar"));
        Play.Do("wait 1.1");
        Assert.Equal("Next Energy: 00:00:49", Play.Text("EnergyTimerText"));

        // 10000 seconds would earn far more than the room left, and the count stops at 7.
        Away(5, 10000);
        Assert.Equal(7, PlayerPrefs.GetInt("EnergyBar"));
    }

    [Fact]
    public void M14_EnergyBoughtWithCoins()
    {
        Play.Scene(0, 0, () =>
        {
            PlayerPrefs.SetInt("PlayerCurrency", 5000);
            PlayerPrefs.SetInt("EnergyBar", 4);
        });
        // From 4 bars, previewing +2 costs 4000, which is 2000 per bar. The purchase leaves 6 bars
        // and 1000 coins.
        Play.Do("Energy EnergyPanelActivate true", "Energy ShowPreview 1", "Energy AddPreviewBar", "Energy AddPreviewBar", "wait 0.6");
        Assert.True(Play.Shown("EnergyRefillPanel") && Play.Shown("EnergyPreviewPanel"));
        Assert.Equal("4000", Play.Text("EnergyCostText"));
        Assert.Equal("Energy Bars to refill: +2", Play.Text("EnergyBarsToRefillText"));
        Assert.True(Play.Shown("EnergyPurchaseButton"));
        Play.Do("Energy SubtractPreviewBar", "Energy AddPreviewBar", "Energy Purchase");
        Assert.Equal(6, PlayerPrefs.GetInt("EnergyBar"));
        Assert.Equal(1000, PlayerPrefs.GetInt("PlayerCurrency"));

        // One more bar would cost 2000 against 1000 coins. The purchase is refused with a notice,
        // and the notice clears within 3 seconds.
        Play.Do("Energy AddPreviewBar", "Energy Purchase");
        Assert.Equal("Not Enough Coins", Play.Text("EnergyNotifyText"));
        Assert.Equal(6, PlayerPrefs.GetInt("EnergyBar"));
        Play.Do("wait 3");
        Assert.Equal("", Play.Text("EnergyNotifyText"));
    }

    [Fact]
    public void M14_PreviewStaysWithinTheBarsAndFullEnergyKeepsThePanelShut()
    {
        Play.Scene(0, 0, () => PlayerPrefs.SetInt("EnergyBar", 6));
        Play.Do("Energy EnergyPanelActivate true", "Energy ShowPreview 1", "wait 0.05");
        // With 6 bars the preview cannot go above +1, the one bar left to the full count of 7,
        // whatever the presses. That bar costs 2000.
        Play.Do("Energy SubtractPreviewBar", "Energy AddPreviewBar", "Energy AddPreviewBar", "wait 0.6");
        Assert.Equal("Energy Bars to refill: +1", Play.Text("EnergyBarsToRefillText"));
        Assert.Equal("2000", Play.Text("EnergyCostText"));

        // With full energy, asking for the refill panel leaves it shut.
        Play.Scene(0);
        Play.Do("Energy EnergyPanelActivate true");
        Assert.False(Play.Shown("EnergyRefillPanel"));
    }

    [Fact]
    public void M15_ExitPanelPausesAndRestoresOrQuits()
    {
        Play.Scene(0);
        // Escape opens the exit panel, hides the menu and archer, and sets timeScale to 0.
        // NoFunction undoes all three.
        Play.Do("key Escape");
        Assert.True(Play.Shown("ExitPanel"));
        Assert.False(Play.Shown("MainmenuPanel") || Play.Shown("MainArcher"));
        Assert.Equal(0, Time.timeScale);
        Play.Do("GameManager NoFunction");
        Assert.True(Play.Shown("MainmenuPanel") && Play.Shown("MainArcher") && !Play.Shown("ExitPanel"));
        Assert.Equal(1, Time.timeScale);

        // Confirming exit stores sessionNo as 1 and asks the engine to quit.
        Play.Do("GameManager ExitPanel", "GameManager YesFunction");
        Assert.Equal(1, PlayerPrefs.GetInt("sessionNo"));
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void M16_OneAdControllerReachesThePhonesActivityWhenNotInTestMode()
    {
        Play.Scene(0);
        // The ad controller in the static field is the same instance after a trip into a level and
        // back home. Only one exists in the scene.
        myAdController first = myAdController._AdController;
        Play.Do("GameManager SelectLevel 0", "wait 0.1", "GameplayManager Home", "wait 0.1");
        Assert.Equal(0, Engine.loadedScene);
        Assert.Same(first, myAdController._AdController);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<myAdController>());

        // With pingce false, ad calls, videos and exit are logged as calls on the Android
        // activity. The coin video no longer opens the reward panel, and YesFunction no longer
        // requests a quit.
        first.pingce = false;
        Play.Do("myAdController ShowAD", "myAdController ShowChangeSceneAD", "GameManager showVideo coin", "GameManager YesFunction");
        Assert.True(Play.Logged("Android com.unity3d.player.UnityPlayer.currentActivity.ShowAD()"));
        Assert.True(Play.Logged("Android com.unity3d.player.UnityPlayer.currentActivity.ShowChangeSceneAD()"));
        Assert.True(Play.Logged("Android com.unity3d.player.UnityPlayer.currentActivity.showVideo(coin)"));
        Assert.True(Play.Logged("Android com.unity3d.player.UnityPlayer.currentActivity.exit()"));
        Assert.False(Play.Shown("CoinsAddedPanel"));
        Assert.False(Engine.quitRequested);
    }
}
