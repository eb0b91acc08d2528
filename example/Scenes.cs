// The game's scenes, built in code as their scene files would hold them: scene 0 is the main menu,
// scenes 1 (levels 0 to 19) and 2 (levels 20 and up) are the levels. Missing art and sound are blank
// Sprites and AudioClips.
using System;
using System.Collections.Generic;
using CnControls;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Builds every scene's objects in code. Register hands one builder per scene index to Engine, and
/// the static constructor fills the per-level tables before any member of the class is used. Scene
/// indexes 1 and 2 share BuildLevel, so both build the same objects.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These layer numbers place objects on layers and also build bit masks: 1 &lt;&lt; PlayerLayer
    /// is 256 and 1 &lt;&lt; ObstacleLayer is 1024. Changing a number moves the objects and the
    /// masks in BuildPlayer and BuildEnemy together.
    /// </summary>
    public const int PlayerLayer = 8, EnemyLayer = 9, ObstacleLayer = 10;
    /// <summary>
    /// Levels sizes the three per-level tables (indexes 0 to 29). Tiers is the count of bows,
    /// arrows, characters and player arrow prefabs, so every tier list below holds 9 entries,
    /// indexes 0 to 8.
    /// </summary>
    public const int Levels = 30, Tiers = 9;

    /// <summary>
    /// This must run before Engine.LoadScene, as Program.Main does, or no builder is known for
    /// scene 0.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, BuildMainMenu);
        Engine.RegisterScene(1, BuildLevel);
        Engine.RegisterScene(2, BuildLevel);
    }

    // ---- small builders ----
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        // With no parent the object sits at the scene root. SetParent with false keeps the local
        // values, so a child starts at its parent's origin. Making the object inactive also leaves
        // any children added later inactive in the hierarchy.
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }
    /// <summary>
    /// The position is local because the base overload parents with worldPositionStays false. With
    /// a null parent it is a world position.
    /// </summary>
    static GameObject Obj(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = Obj(name, parent);
        go.transform.localPosition = localPosition;
        return go;
    }
    static Text Txt(string name, Transform parent, bool active = true)
    {
        return Obj(name, parent, active).AddComponent<Text>();
    }
    static Image Img(string name, Transform parent, bool active = true)
    {
        return Obj(name, parent, active).AddComponent<Image>();
    }
    /// <summary>
    /// The Image is added before the Button, on the same object, so the button has a graphic beside
    /// it.
    /// </summary>
    static Button Btn(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }
    /// <summary>
    /// The slider gets no fill, handle or background children, only the component itself.
    /// </summary>
    static Slider Sld(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<Slider>();
    }
    /// <summary>
    /// make is called with each index from 0 to count - 1 in order, so names and list positions
    /// line up. For example, Many(3, ...) yields items for 0, 1 and 2. A count of 0 gives an empty
    /// list, not null.
    /// </summary>
    static List<T> Many<T>(int count, Func<int, T> make)
    {
        List<T> list = new List<T>();
        for (int i = 0; i < count; i++) list.Add(make(i));
        return list;
    }
    /// <summary>
    /// Each call makes a new clip, so two clips with the same name are still separate objects.
    /// </summary>
    static AudioClip Clip(string name) { return new AudioClip { name = name, length = 0.5f }; }
    static Sprite Art(string name) { return new Sprite { name = name }; }

    static void AdController()
    {
        // Both the menu and the level builders call this, so each scene has its own root object of
        // this name.
        GameObject go = Obj("myAdController");
        // The game's own mode without the phone's activity: video rewards are paid at once.
        go.AddComponent<myAdController>().pingce = true;
    }

    static GameObject Background(string name)
    {
        GameObject go = Obj(name);
        // The clip is set on the AudioSource found on the same object right after BGMusic is
        // added.
        go.AddComponent<BGMusic>().GetComponent<AudioSource>().clip = Clip("music");
        return go;
    }

    /// <summary>
    /// Each bar gets seven point Images as children, named with the bar's name and index. For
    /// example, "EnergyBarPoint0" through "EnergyBarPoint6". The energy bar and its preview bar are
    /// both built here, so both have 7 points.
    /// </summary>
    static EnergyBarManager Bars(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        EnergyBarManager bars = go.AddComponent<EnergyBarManager>();
        bars.fullColor = Color.green;
        bars.emptyColor = Color.black;
        bars.barPoints = Many(7, i => Img(name + "Point" + i, go.transform)).ToArray();
        return bars;
    }

    // ---- scene 0: the main menu ----
    static void BuildMainMenu()
    {
        AdController();
        Background("BGMusic");
        GameObject cameraObject = Obj("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();

        GameObject canvas = Obj("Canvas");
        Transform ui = canvas.transform;
        GameObject mainArcher = Obj("MainArcher");
        // UpgradeArcher starts inactive while MainArcher is active. Mainmenu, exitGame and
        // WeaponUpgrades all receive these same two objects.
        GameObject upgradeArcher = Obj("UpgradeArcher", null, false);

        // One object carries AudioManager, Settings, Mainmenu, exitGame, WeaponUpgrades and
        // Gameover, so they can reach each other with GetComponent on it.
        GameObject gm = Obj("GameManager");
        AudioManager audio = gm.AddComponent<AudioManager>();
        audio.buttonTapClip = Clip("tap");
        audio.gameoverClip = Clip("gameover");
        gm.AddComponent<Settings>();

        Mainmenu menu = gm.AddComponent<Mainmenu>();
        // Of the panels directly under the Canvas, only MainmenuPanel starts active.
        menu.MainmenuPanel = Obj("MainmenuPanel", ui);
        menu.LevelsPanel = Obj("LevelsPanel", ui, false);
        // There are three level pages and only index 0 starts active. To match the first page,
        // PreviousButton starts hidden and NextButton shown.
        menu.LevelsPart = Many(3, i => Obj("LevelsPart" + i, menu.LevelsPanel.transform, i == 0));
        menu.NextButton = Obj("NextButton", menu.LevelsPanel.transform);
        menu.PreviousButton = Obj("PreviousButton", menu.LevelsPanel.transform, false);
        menu.ShopPanel = Obj("ShopPanel", ui, false);
        menu.SettingsPanel = Obj("SettingsPanel", ui, false);
        menu.ExitPanel = Obj("ExitPanel", ui, false);
        menu.LoadingPanel = Obj("LoadingPanel", ui, false);
        menu.InAppPurchasePanel = Obj("InAppPurchasePanel", ui, false);
        menu.RewardedVideoPanel = Obj("RewardedVideoPanel", ui, false);
        menu.coinsText = Txt("CoinsText", menu.MainmenuPanel.transform);
        menu.StarsText = Txt("StarsText", menu.MainmenuPanel.transform);
        menu.mainArcher = mainArcher;
        menu.upgradeArcher = upgradeArcher;
        TipsManager tips = menu.LoadingPanel.AddComponent<TipsManager>();
        // The three tips are children of LoadingPanel and all start inactive.
        tips.tips = Many(3, i => Obj("Tip" + i, menu.LoadingPanel.transform, false)).ToArray();
        menu.tipsManager = tips;
        menu.RewardPanel = Obj("RewardPanel", ui, false);
        menu.RewardButton = Btn("RewardButton", menu.RewardPanel.transform).gameObject;
        menu.RewardButton.AddComponent<CanvasGroup>();
        // The names count from 1 (BundlePrice1 to BundlePrice7) while list indexes run from 0 to
        // 6.
        menu.BundlePrices = Many(7, i => Txt("BundlePrice" + (i + 1), menu.InAppPurchasePanel.transform));
        menu.bowvid = Txt("BowVideos", menu.ShopPanel.transform);
        menu.arrowvid = Txt("ArrowVideos", menu.ShopPanel.transform);
        // Several object names differ from their field names: fankuiPanel is "FeedbackPanel",
        // fivehundredcoinsAdded is "CoinsAddedPanel" and VideoBlueBox is "NotEnoughCoinsBox".
        // Commands find objects by these names, not by the field names.
        menu.fankuiPanel = Obj("FeedbackPanel", ui, false);
        menu.fivehundredcoinsAdded = Obj("CoinsAddedPanel", ui, false);
        menu.fivestarsAdded = Obj("StarsAddedPanel", ui, false);
        menu.VideoBlueBox = Obj("NotEnoughCoinsBox", ui, false);
        menu.difficultyPanel = Obj("DifficultyPanel", ui, false);
        menu.mainCamera = cameraObject;
        // All six difficulty objects start active. Nothing here chooses which of each pair shows.
        menu.easyOn = Obj("EasyOn", menu.MainmenuPanel.transform);
        menu.easyOff = Obj("EasyOff", menu.MainmenuPanel.transform);
        menu.mediumOn = Obj("MediumOn", menu.MainmenuPanel.transform);
        menu.mediumOff = Obj("MediumOff", menu.MainmenuPanel.transform);
        menu.hardOn = Obj("HardOn", menu.MainmenuPanel.transform);
        menu.hardOff = Obj("HardOff", menu.MainmenuPanel.transform);
        menu.redgiftbox = Obj("RedGiftBox", menu.MainmenuPanel.transform);
        menu.bluegiftbox = Obj("BlueGiftBox", menu.MainmenuPanel.transform);

        exitGame exit = gm.AddComponent<exitGame>();
        exit.gameExit_canvas = menu.ExitPanel;
        // exitGame receives three of the panels; the others are not in its list.
        exit.otherCanvas = new List<GameObject> { menu.MainmenuPanel, menu.LevelsPanel, menu.ShopPanel };
        exit.mainArcher = mainArcher;
        exit.upgradeArcher = upgradeArcher;

        // BuildShop must come after the menu fields are set, because it reads ShopPanel,
        // MainmenuPanel, VideoBlueBox and both archers from menu.
        BuildShop(gm, audio, menu, ui);

        // A video reward in the menu goes through Gameover.HandleVideoRewarded.
        Gameover gameover = gm.AddComponent<Gameover>();
        // The array is empty, not null, so the menu's Gameover holds zero players.
        gameover.players = new CustomControls[0];

        // menu.bonus receives the daily bonus panel object, not the DailyBonusManager.
        menu.bonus = BuildDailyBonus(ui);
        BuildEnergy(ui);
        Obj("InAppPurchase").AddComponent<InAppPurchaseScript>();
    }

    static void BuildShop(GameObject gm, AudioManager audio, Mainmenu menu, Transform ui)
    {
        WeaponUpgrades shop = gm.AddComponent<WeaponUpgrades>();
        Transform panel = menu.ShopPanel.transform;
        shop.GameManager = gm;
        shop.audioComponent = audio;
        shop.shopPanel = menu.ShopPanel;
        // These two panels exist in the menu scene only as inactive objects under the Canvas.
        shop.gameoverPanel = Obj("ShopGameoverPanel", ui, false);
        shop.completePanel = Obj("ShopCompletePanel", ui, false);
        // In the menu the shop goes back to the main menu panel.
        shop.pausePanel = menu.MainmenuPanel;
        shop.confirmationPanel = Obj("ConfirmationPanel", panel, false);
        shop.EquipPanel = Obj("EquipPanel", panel, false);
        shop.charactersUpgradePanel = Obj("CharactersUpgradePanel", panel, false);
        shop.bowsUpgradePanel = Obj("BowsUpgradePanel", panel, false);
        shop.arrowsUpgradePanel = Obj("ArrowsUpgradePanel", panel, false);
        shop.weaponSelectPanel = Obj("WeaponSelectPanel", panel, false);
        // The three accept buttons are children of EquipPanel and start hidden.
        shop.characterAcceptButton = Obj("CharacterAcceptButton", shop.EquipPanel.transform, false);
        shop.bowAcceptButton = Obj("BowAcceptButton", shop.EquipPanel.transform, false);
        shop.arrowAcceptButton = Obj("ArrowAcceptButton", shop.EquipPanel.transform, false);
        shop.playerCurrencyText = Txt("ShopCoinsText", panel);
        shop.playerStarsText = Txt("ShopStarsText", panel);
        shop.msgText = Txt("ShopMsgText", panel);
        shop.characterPanelButton = Btn("CharactersTab", panel);
        shop.arrowPanelButton = Btn("ArrowsTab", panel);
        shop.bowPanelButton = Btn("BowsTab", panel);
        // Six sprites give an off and an on look for each of the three tabs.
        shop.unselectedCharactersButton = Art("charactersTabOff");
        shop.unselectedArrowsButton = Art("arrowsTabOff");
        shop.unselectedBowsButton = Art("bowsTabOff");
        shop.selectedCharactersButton = Art("charactersTabOn");
        shop.selectedArrowsButton = Art("arrowsTabOn");
        shop.selectedBowsButton = Art("bowsTabOn");
        shop.mainArcher = menu.mainArcher;
        shop.upgradeArcher = menu.upgradeArcher;

        Transform bows = shop.bowsUpgradePanel.transform, arrows = shop.arrowsUpgradePanel.transform, chars = shop.charactersUpgradePanel.transform;
        // Across each group of five lists, the same index i refers to the same tier. For example,
        // bowsButtons[3], selectLockImages[3], selectedImages[3], bowPriceText[3] and
        // bowStarsText[3] all belong to bow 3.
        shop.bowsButtons = Many(Tiers, i => Btn("Bow" + i, bows).gameObject);
        shop.selectLockImages = Many(Tiers, i => Obj("BowLock" + i, bows));
        shop.selectedImages = Many(Tiers, i => Obj("BowSelected" + i, bows, false));
        shop.bowPriceText = Many(Tiers, i => Txt("BowPrice" + i, bows));
        // Each stars text is a child of the lock image with the same index, so the lock list must
        // be built first. Hiding a lock image also hides its stars text in the hierarchy.
        shop.bowStarsText = Many(Tiers, i => Txt("BowStars" + i, shop.selectLockImages[i].transform));
        shop.arrowButtons = Many(Tiers, i => Btn("Arrow" + i, arrows).gameObject);
        shop.selectArrowLockImages = Many(Tiers, i => Obj("ArrowLock" + i, arrows));
        shop.selectedArrowImages = Many(Tiers, i => Obj("ArrowSelected" + i, arrows, false));
        shop.arrowPriceText = Many(Tiers, i => Txt("ArrowPrice" + i, arrows));
        shop.arrowStarsText = Many(Tiers, i => Txt("ArrowStars" + i, shop.selectArrowLockImages[i].transform));
        shop.characterButtons = Many(Tiers, i => Btn("Character" + i, chars).gameObject);
        shop.selectCharacterLockImages = Many(Tiers, i => Obj("CharacterLock" + i, chars));
        shop.selectedCharacterImages = Many(Tiers, i => Obj("CharacterSelected" + i, chars, false));
        shop.characterPriceText = Many(Tiers, i => Txt("CharacterPrice" + i, chars));
        shop.characterStarsText = Many(Tiers, i => Txt("CharacterStars" + i, shop.selectCharacterLockImages[i].transform));
        // All 27 models are inactive children of UpgradeArcher.
        Transform archer = menu.upgradeArcher.transform;
        shop.playerBows = Many(Tiers, i => Obj("BowModel" + i, archer, false));
        shop.playerArrows = Many(Tiers, i => Obj("ArrowModel" + i, archer, false));
        shop.characters = Many(Tiers, i => Obj("CharacterModel" + i, archer, false));
        // This is the same object as menu.VideoBlueBox, so both components show and hide one
        // panel.
        shop.notEnoughCoinsPanel = menu.VideoBlueBox;
        shop.Bow = Btn("BowVideoButton", panel);
        shop.Arrow = Btn("ArrowVideoButton", panel);
        // Both video timers start hidden while their buttons are shown.
        shop.bowtimer = Obj("BowVideoTimer", panel, false);
        shop.Arrowtimer = Obj("ArrowVideoTimer", panel, false);
    }

    static GameObject BuildDailyBonus(Transform ui)
    {
        DailyBonusManager manager = Obj("DailyBonus").AddComponent<DailyBonusManager>();
        manager.dailyBonusPanel = Obj("DailyBonusPanel", ui, false);
        DailyBonusData.RewardObject.RewardType coin = DailyBonusData.RewardObject.RewardType.Coin;
        DailyBonusData.RewardObject.RewardType bow = DailyBonusData.RewardObject.RewardType.Bow;
        DailyBonusData.RewardObject.RewardType arrows = DailyBonusData.RewardObject.RewardType.Arrows;
        // types and amounts are parallel arrays read by index in the lambda: day i + 1 gets
        // types[i] and amounts[i]. For example, day 3 (i = 2) is Arrows with 1, and day 10 is Coin
        // with 1000. Both arrays need at least 10 entries to match the count of 10, or the lambda
        // throws an index error.
        DailyBonusData.RewardObject.RewardType[] types = { coin, coin, arrows, coin, bow, coin, arrows, coin, bow, coin };
        int[] amounts = { 100, 200, 1, 300, 1, 400, 2, 500, 2, 1000 };
        manager.dailyBonusItems = Many(10, i =>
        {
            GameObject go = Obj("Day" + (i + 1), manager.dailyBonusPanel.transform);
            go.AddComponent<Image>();
            DailyBonusItem item = go.AddComponent<DailyBonusItem>();
            // Each day gets its own DailyBonusData instance, so changing one day's data leaves the
            // others unchanged.
            item.data = ScriptableObject.CreateInstance<DailyBonusData>();
            // The data name is built around the day number, as the object names are.
            item.data.name = "第" + (i + 1) + "天";
            item.data.image = Art("day" + (i + 1));
            item.data.rewardObject = new DailyBonusData.RewardObject { _rewardType = types[i], _index = amounts[i] };
            item.title = Txt("Day" + (i + 1) + "Title", go.transform);
            item.image = Img("Day" + (i + 1) + "Image", go.transform);
            item.fade = Obj("Day" + (i + 1) + "Fade", go.transform, false);
            item.awarded = Obj("Day" + (i + 1) + "Awarded", go.transform, false);
            item.selected = Obj("Day" + (i + 1) + "Selected", go.transform, false);
            // The disable colour is a mid grey at full alpha.
            item.disableColor = new Color(0.5f, 0.5f, 0.5f);
            return item;
        }).ToArray();
        // The panel is returned rather than the manager; the caller stores it in menu.bonus.
        return manager.dailyBonusPanel;
    }

    static void BuildEnergy(Transform ui)
    {
        GameObject go = Obj("Energy");
        EnergyRefiller refiller = go.AddComponent<EnergyRefiller>();
        // The energy bar and the timer text are direct children of the Canvas, outside the refill
        // panel.
        refiller.energyBar = Bars("EnergyBar", ui);
        refiller.timerText = Txt("EnergyTimerText", ui);
        refiller.EnergyRefillPanel = Obj("EnergyRefillPanel", ui, false);
        Transform panel = refiller.EnergyRefillPanel.transform;
        refiller.purchaseButton = Obj("EnergyPurchaseButton", panel, false);
        refiller.coinShop = Obj("EnergyCoinShop", ui, false);
        refiller.notifyText = Txt("EnergyNotifyText", ui);
        // The preview is built with new rather than AddComponent, filled, and stored in the
        // refiller only at the end.
        EnergyRefiller.EnergyPurchasePreview preview = new EnergyRefiller.EnergyPurchasePreview();
        preview.PurchasePreviewPanel = Obj("EnergyPreviewPanel", panel, false);
        Transform previewPanel = preview.PurchasePreviewPanel.transform;
        preview.coinsCost = Obj("EnergyCoinsCost", previewPanel);
        // In the preview, the coin cost starts shown and the in-app cost starts hidden.
        preview.inappCost = Obj("EnergyInappCost", previewPanel, false);
        preview.previewEnergyBar = Bars("EnergyPreviewBar", previewPanel);
        preview.barsToRefillText = Txt("EnergyBarsToRefillText", previewPanel);
        preview.costOfRefillText = Txt("EnergyCostText", previewPanel);
        refiller._purchasePreview = preview;
    }

    // ---- scenes 1 and 2: a level ----
    public static readonly int[] levelArrows = new int[Levels];
    /// <summary>
    /// readonly fixes only the array references; their elements can still change. The builders copy
    /// them with new List&lt;int&gt;(...), so a level's changes to its lists leave these tables as
    /// they are.
    /// </summary>
    public static readonly int[] levelLives = new int[Levels];
    public static readonly int[] levelMinutes = new int[Levels];

    /// <summary>
    /// Each table is filled with integer division. At i = 0: 12 arrows, 10 lives, 2 minutes. At i =
    /// 7: 19 arrows, 10 + 1 = 11 lives, 2 minutes. At i = 29: 41 arrows, 10 + 5 = 15 lives, 2 + 2 =
    /// 4 minutes.
    /// </summary>
    static Scenes()
    {
        for (int i = 0; i < Levels; i++)
        {
            levelArrows[i] = 12 + i;
            levelLives[i] = 10 + i / 5;
            levelMinutes[i] = 2 + i / 10;
        }
    }

    static void BuildLevel()
    {
        // This setting is global, not per scene. Raycasts and other physics queries then skip
        // trigger colliders, such as the enemies' radius-8 notify spheres and the arrow and knife
        // triggers.
        Physics.queriesHitTriggers = false;
        AdController();
        GameObject music = Background("BGMusic");

        GameObject ground = Obj("Ground");
        BoxCollider groundBox = ground.AddComponent<BoxCollider>();
        // The centre is half a unit down, so the ground's top face lies at y = 0.
        groundBox.size = new Vector3(200, 1, 200);
        groundBox.center = new Vector3(0, -0.5f, 0);
        // At y = 1.5 with a height of 3, the wall spans y = 0 to 3. On ObstacleLayer it is inside
        // each enemy's obstacleMask.
        GameObject wall = Obj("Wall", null, new Vector3(-5, 1.5f, 5));
        wall.layer = ObstacleLayer;
        wall.AddComponent<BoxCollider>().size = new Vector3(3, 3, 1);

        GameObject canvas = Obj("Canvas");
        Transform ui = canvas.transform;
        // Control0Canvas holds the HUD texts and sliders, and Control1Canvas holds the joystick
        // and aim button. Gameover receives both.
        GameObject control0 = Obj("Control0Canvas", ui);
        GameObject control1 = Obj("Control1Canvas", ui);
        // This is the only SimpleJoystick built in a level, so the joystick command finds this
        // one.
        SimpleJoystick joystick = Obj("Joystick", control1.transform).AddComponent<SimpleJoystick>();
        GameObject aimButton = Obj("AimButton", control1.transform);

        // This object carries the level's managers, and the player's controls receive it as
        // GameManager.
        GameObject gm = Obj("GameplayManager");
        AudioManager audio = gm.AddComponent<AudioManager>();
        audio.buttonTapClip = Clip("tap");
        audio.gameoverClip = Clip("gameover");
        LevelCompletion completion = gm.AddComponent<LevelCompletion>();
        completion.levelCompletePanel = Obj("LevelCompletePanel", ui, false);
        completion.starsText = Txt("StarsText", completion.levelCompletePanel.transform);
        completion.rewardButton = Btn("CompleteRewardButton", completion.levelCompletePanel.transform);
        gm.AddComponent<EnemiesCount>().enemiesCountText = Txt("EnemiesCountText", control0.transform);
        gm.AddComponent<PointingArrow>();

        Gameover gameover = gm.AddComponent<Gameover>();
        gameover.joystickComponent = joystick;
        gameover.BGMusic = music;
        gameover.Control0Canvas = control0;
        gameover.Control1Canvas = control1;
        gameover.gameoverPanel = Obj("GameoverPanel", ui, false);
        gameover.gameoverCauseText = Txt("GameoverCauseText", gameover.gameoverPanel.transform);
        gameover.rewardButton = Btn("GameoverRewardButton", gameover.gameoverPanel.transform);
        gameover.rewardedMsgText = Txt("RewardedMsgText", ui, false);
        gameover.respawnSprite = Art("respawn");
        gameover.arrowsSprite = Art("arrows");
        gameover.timerSprite = Art("timer");

        Timer timer = gm.AddComponent<Timer>();
        // The timer gets its own copy of the minutes table, one entry per level.
        timer.totalMint = new List<int>(levelMinutes);
        timer.timerText = Txt("TimerText", control0.transform);

        Tutorial tutorial = gm.AddComponent<Tutorial>();
        tutorial.joystickButton = joystick.gameObject;
        tutorial.aimButton = aimButton;
        tutorial.tutorialsText = Obj("TutorialsText", ui, false);
        tutorial.msgText = Txt("TutorialMsgText", ui);
        tutorial.step1Text = Txt("Step1Text", tutorial.tutorialsText.transform, false);
        tutorial.step2Text = Txt("Step2Text", tutorial.tutorialsText.transform, false);
        tutorial.step3Text = Txt("Step3Text", tutorial.tutorialsText.transform, false);
        tutorial.step4Text = Txt("Step4Text", tutorial.tutorialsText.transform, false);

        gm.AddComponent<PauseGame>().pausePanel = Obj("PausePanel", ui, false);

        // The player is built after Gameover exists, then becomes the only entry in its players
        // array.
        CustomControls player = BuildPlayer(gm, control0.transform, ui);
        gameover.players = new[] { player };

        // There is one shared enemy arrow prefab, at tier 0 (damage 5). Because isEnemyArrow is
        // set, Arrow uses enemyArrowDamage on the player instead.
        GameObject enemyArrow = ArrowPrefab("EnemyArrow", 0);
        enemyArrow.GetComponent<Arrow>().isEnemyArrow = true;
        // Find looks for the child named "Main Camera" that BuildPlayer creates. Renaming it makes
        // Find return null, and the GetComponent call then fails.
        Camera camera = player.transform.Find("Main Camera").GetComponent<Camera>();
        // Both enemies stand ahead of the player's start at the origin, along +z.
        BuildEnemy("Enemy1", EnemyController.EnemyType.Enemy0, new Vector3(0, 0, 20), enemyArrow, camera, ui);
        BuildEnemy("Enemy2", EnemyController.EnemyType.Enemy1, new Vector3(4, 0, 22), enemyArrow, camera, ui);

        // Created last, SceneFade is the Canvas's last child, so UI ordering draws it above the
        // other children.
        GameObject sceneFade = Obj("SceneFade", ui);
        FadeOut fade = sceneFade.AddComponent<FadeOut>();
        fade.image = sceneFade.AddComponent<Image>();
        fade.timeToFade = 1;
        fade.FadeInStart = true;
        fade.sceneFade = true;
    }

    static GameObject ArrowPrefab(string name, int tier)
    {
        // Damage rises by one per tier: tier 0 gives 5 and tier 8 gives 13.
        GameObject go = Engine.Asset(new GameObject(name));
        Arrow arrow = go.AddComponent<Arrow>();
        arrow.damage = 5 + tier;
        // Arrow requires a Rigidbody, so adding Arrow also adds one. The trigger box is long along
        // z, 0.6 units.
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(0.1f, 0.1f, 0.6f);
        return go;
    }

    static FadeOut Fade(string name, Transform ui)
    {
        GameObject go = Obj(name, ui);
        FadeOut fade = go.AddComponent<FadeOut>();
        fade.image = go.AddComponent<Image>();
        // The image starts as fully transparent red, alpha 0. These fades take half the scene
        // fade's time.
        fade.image.color = new Color(1, 0, 0, 0);
        fade.timeToFade = 0.5f;
        return fade;
    }

    static CustomControls BuildPlayer(GameObject gm, Transform hud, Transform ui)
    {
        GameObject go = Obj("Player");
        // CustomControls sits on this tagged root while the capsule is on a child. Arrow finds the
        // component with GetComponentInParent from the hit collider, then checks this tag.
        go.tag = "Player";
        GameObject body = Obj("PlayerCollider", go.transform, new Vector3(0, 1, 0));
        body.layer = PlayerLayer;
        body.AddComponent<CapsuleCollider>();
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        go.AddComponent<ThirdPersonCharacter>();

        GameObject cameraObject = Obj("Main Camera", go.transform, new Vector3(0, 1.5f, -4));
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        // The mask covers every layer except PlayerLayer, so the player's own capsule (layer 8) is
        // left out.
        cameraObject.AddComponent<CameraRay>().hitMask = ~(1 << PlayerLayer);
        cameraObject.AddComponent<FPSDisplay>();

        CustomControls controls = go.AddComponent<CustomControls>();
        controls.GameManager = gm;
        // Bow force rises by 100 per tier: tier 0 gives 1500 and tier 8 gives 2300.
        controls.bowTypeForce = Many(Tiers, i => 1500 + 100 * i);
        controls.arrowsCount = new List<int>(levelArrows);
        controls.playerLifes = new List<int>(levelLives);
        // Each of the 30 levels gets the same value, 60.
        controls.rewardRemainingLife = Many(Levels, i => 60);
        // These nine prefabs deal 5 to 13 damage. isEnemyArrow keeps its default of false.
        controls.arrowsTPrefab = Many(Tiers, i => ArrowPrefab("PlayerArrow" + i, i));
        controls.playerSpine = Obj("Spine", go.transform, new Vector3(0, 1.4f, 0)).transform;
        controls.shootPos = Obj("ShootPos", go.transform, new Vector3(0, 1.5f, 0.4f)).transform;
        // BowString and RightHand are children of the spine, so they follow its movement. The hand
        // arrows hang under RightHand and start hidden.
        controls.bowString = Obj("BowString", controls.playerSpine, new Vector3(0, 0, 0.3f)).transform;
        controls.playerRightHand = Obj("RightHand", controls.playerSpine, new Vector3(0.2f, 0, 0)).transform;
        controls.handArrows = Many(Tiers, i => Obj("HandArrow" + i, controls.playerRightHand, false));
        // As a child of the camera, this point stays 30 units ahead of it.
        controls.lookAtMe = Obj("LookAtMe", cameraObject.transform, new Vector3(0, 0, 30)).transform;
        controls.BodyMesh = Obj("BodyMesh", go.transform).transform;
        controls.BodyAmmunition = Obj("BodyAmmunition", go.transform).transform;
        controls.arrowsClipText = Txt("ArrowsText", hud);
        controls.healthSlider = Sld("PlayerHealthSlider", hud);
        controls.staminaSlider = Sld("PlayerStaminaSlider", hud);
        controls.arrowShoot = Clip("shoot");
        controls.bowStretch = Clip("stretch");
        controls.respawnClip = Clip("respawn");
        controls.damageFade = Fade("DamageFade", ui);
        controls.StaminaFade = Fade("StaminaFade", ui);

        // The respawn effect rises at speed 1 and carries a destroy time of 2.
        GameObject fx = Engine.Asset(new GameObject("RespawnFX"));
        fx.AddComponent<moveThis>().translationSpeedY = 1;
        fx.AddComponent<destroyThisTimed>().destroyTime = 2;
        controls.respawnFX = fx;
        return controls;
    }

    static void BuildEnemy(string name, EnemyController.EnemyType type, Vector3 position, GameObject arrowPrefab, Camera camera, Transform ui)
    {
        GameObject go = Obj(name, null, position);
        go.tag = "Enemy";
        go.layer = EnemyLayer;
        // The enemy faces -z, back toward the player's start at the origin.
        go.transform.rotation = Quaternion.LookRotation(Vector3.back);
        // With centre 0.85 and height 1.7, the body spans y = 0 to 1.7.
        CapsuleCollider bodyCollider = go.AddComponent<CapsuleCollider>();
        bodyCollider.center = new Vector3(0, 0.85f, 0);
        bodyCollider.height = 1.7f;
        // As a trigger, this sphere is ignored by Arrow, which returns on trigger colliders, and
        // is skipped by physics queries because of queriesHitTriggers.
        SphereCollider notifyArea = go.AddComponent<SphereCollider>();
        notifyArea.isTrigger = true;
        notifyArea.radius = 8;
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<ThirdPersonEnemyCharacter>();
        MapMarker marker = go.AddComponent<MapMarker>();
        // The map icon is a child of the Canvas, not of the enemy.
        marker.markerIcon = Img(name + "MapIcon", ui).gameObject;

        // Children in the order that EnemyController.DeActivateEnemy hides them: 0, 1, 2 and 4.
        Obj("Body", go.transform);
        // Index 3 is Spine, which the hiding skips, and index 4 is Head. Adding a child before
        // Head changes which object gets hidden.
        Obj("Bow", go.transform);
        GameObject healthCanvas = Obj("HealthCanvas", go.transform, new Vector3(0, 2.3f, 0));
        Transform spine = Obj("Spine", go.transform, new Vector3(0, 1.4f, 0)).transform;
        GameObject head = Obj("Head", go.transform, new Vector3(0, 1.9f, 0));
        // Head is a non-trigger collider and becomes enemy.headCollider. Arrow passes 1 for a hit
        // on it and 0 for a hit on the body capsule.
        head.AddComponent<SphereCollider>().radius = 0.25f;
        Transform raycaster = Obj("NotifyRaycaster", go.transform, new Vector3(0, 1, 0)).transform;

        EnemyNotification notification = go.AddComponent<EnemyNotification>();
        // The friends list starts empty, not null.
        notification.enemyFriends = new List<Transform>();

        EnemyController enemy = go.AddComponent<EnemyController>();
        // FieldOfView and EnemyController refer to each other through controllerComponent and
        // FOV_Component.
        FieldOfView fov = go.AddComponent<FieldOfView>();
        fov.notificationComponent = notification;
        fov.controllerComponent = enemy;
        fov.alertRadius = 100;
        fov.viewAngle = 120;
        fov.detect = true;
        // The target mask is 256 (the player layer) and the obstacle mask is 1024 (the wall's
        // layer). The enemy's own layer is in neither.
        fov.targetMask = 1 << PlayerLayer;
        fov.obstacleMask = 1 << ObstacleLayer;
        fov.meleeActivateDistance = 2;
        fov.notifyRaycaster = raycaster;

        enemy._enemyType = type;
        enemy.NOT_Component = notification;
        enemy.FOV_Component = fov;
        enemy.mainCamera = camera;
        enemy.mySpine = spine;
        // The shooting point and both knife points are children of the spine, so they follow it.
        enemy.arrowShootPos = Obj("ArrowShootPos", spine, new Vector3(0, 0, 0.2f)).transform;
        enemy.arrowPrefab = arrowPrefab;
        enemy.knifeAtBack = Obj("KnifeAtBack", spine, new Vector3(0, 0, -0.3f)).transform;
        // The knife starts inactive, with its trigger collider also disabled. It carries the
        // "EnemyKnife" tag and KnifeDamage.
        GameObject knife = Obj("KnifeAtHand", spine, new Vector3(0.2f, -0.4f, 0.5f));
        knife.tag = "EnemyKnife";
        BoxCollider blade = knife.AddComponent<BoxCollider>();
        blade.isTrigger = true;
        blade.enabled = false;
        blade.size = new Vector3(0.1f, 0.1f, 0.6f);
        knife.AddComponent<KnifeDamage>();
        knife.SetActive(false);
        enemy.knifeAtHand = knife.transform;
        enemy.headCollider = head.transform;
        enemy.headHitImage = Img("HeadHitImage", healthCanvas.transform, false).transform;
        // The slider name starts with the enemy's name, so "show" lists Enemy1HealthSlider and
        // Enemy2HealthSlider separately. HeadHitImage gets no such prefix.
        enemy.healthSlider = Sld(name + "HealthSlider", healthCanvas.transform);
        enemy.arrowShoot = Clip("enemyShoot");
        // Each enemy gets eight new blank clips: four hit sounds and four death sounds.
        enemy.Hit0 = Clip("hit0"); enemy.Hit1 = Clip("hit1"); enemy.Hit2 = Clip("hit2"); enemy.Hit3 = Clip("hit3");
        enemy.Death0 = Clip("death0"); enemy.Death1 = Clip("death1"); enemy.Death2 = Clip("death2"); enemy.Death3 = Clip("death3");
    }
}
