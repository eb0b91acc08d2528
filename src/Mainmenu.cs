/*
 * Drives the main menu scene by switching its panels (main menu, level select, shop, purchase,
 * settings, exit, difficulty) on and off, showing coin and star totals read from PlayerPrefs, and
 * passing ad, rewarded-video and purchase requests to the myAdController singleton and
 * InAppPurchaseScript.Instance. The static fields activateLevelSelect and selectedLevel keep their
 * values across scene loads, so Start can reopen level select when the menu scene is loaded again
 * with the flag set. Reward methods write PlayerPrefs first and then call UpdateMM so the labels
 * match the stored totals. Level-select paging shares levelPartNo as the index of the visible
 * LevelsPart entry, and LoadMainmenu resets it to page 0.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class Mainmenu : MonoBehaviour
{

     [Serializable]
    public class Checkclass
    {
        public enum CHECKEnum
        {
            yes,
            no
        }

        public CHECKEnum checkEnum;
        public int assds;
    }
    /// <summary>
    /// Static, so it outlives the scene: LoadLevelSelection sets it true, LoadMainmenu sets it
    /// false, and Start reads it to choose which panel opens.
    /// </summary>
    public static bool activateLevelSelect = false;

    /// <summary>
    /// rateAttemptStatus is reloaded from PlayerPrefs in Start; a missing key reads as 0.
    /// </summary>
    public static int rateAttemptStatus = 0, rateTargetAttempt = 4;

    public static int adAttempts = 0;

    /// <summary>
    /// Written by SelectLevel just before the async scene load; being static, it keeps its value
    /// through that load.
    /// </summary>
    public static int selectedLevel;
    AudioManager AudioManagerComponent;
    /// <summary>
    /// Index of the LevelsPart page currently shown, kept between 0 and LevelsPart.Count - 1 by the
    /// paging methods.
    /// </summary>
    int levelPartNo = 0;
    public List<GameObject> LevelsPart = new List<GameObject>();


    [Space(3)]
    public GameObject LevelsPanel;
    public GameObject NextButton, PreviousButton;

    [Space (2)]
    public GameObject ShopPanel;
    public GameObject MainmenuPanel;
    public GameObject SettingsPanel;
    public GameObject ExitPanel;
    public GameObject LoadingPanel;
    public GameObject InAppPurchasePanel;
    public GameObject RewardedVideoPanel;
    [Space(3)]
    public Text coinsText;
    public Text StarsText;
    [Space(3)]
    public GameObject mainArcher;
    public GameObject upgradeArcher;

    [Header("Loading Tips")]
    public TipsManager tipsManager;

    public GameObject RewardPanel, RewardButton;

    public List<Text> BundlePrices = new List<Text>();
 public void CheckFunction(int checking,int checking2)
    {
       
        
    }
    public void MainarcherEnable(){
mainArcher.SetActive(true);
    }
    public Text bowvid;
    public Text arrowvid;
    public void chkremaningrwdvid(){
        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install shows "0" in both
        // labels.
        bowvid.text = ""+PlayerPrefs.GetInt("Bowvideo");
    arrowvid.text = ""+PlayerPrefs.GetInt("Arrowvideo");
    }
    void Start()
    {
chkremaningrwdvid();
        // Only a stored value of 2 shows the red box; a missing key (0) or the 1 written by
        // GrantedCoins shows the blue box.
        if (PlayerPrefs.GetInt("Daily200")==2)
        {
          redgiftbox.SetActive(true);
          bluegiftbox.SetActive(false);
        }
        else{
        bluegiftbox.SetActive(true);
          redgiftbox.SetActive(false);

        }
        rateAttemptStatus = PlayerPrefs.GetInt("rateAttemptStatus");
        // Time.timeScale is global and persists across scene loads, so it is set back to 1
        // whenever the menu starts.
        Time.timeScale = 1;
        // AudioManager must sit on this same GameObject; if it does not, every method that plays
        // ButtonTapSound throws.
        AudioManagerComponent = GetComponent<AudioManager>();
        if (activateLevelSelect)
        {
            LevelsPanel.SetActive(true);
            MainmenuPanel.SetActive(false);
        }
        else
        {
            MainmenuPanel.SetActive(true);

        }
        coinsText.text = "" + PlayerPrefs.GetInt("PlayerCurrency");
        StarsText.text = "" + PlayerPrefs.GetInt("PlayerStars");

        // Brings the difficulty on/off images into line with the stored difficulty as soon as the
        // menu opens.
        SetDifficultyImagesSettings();
    }

    public GameObject fankuiPanel;
    public void feedback(){
        fankuiPanel.SetActive(true);
    }
    public void showVideo(string type)
    {
        // Only starts the video; the outcome comes back through androidVideoCallBack.
        myAdController._AdController .showVideo(type);
    }
    /// <summary>
    /// Only shows the matching notice; the balance is changed by VideoGetCoins or VideoGetStars.
    /// Types other than "coin" and "star" are ignored.
    /// </summary>
    public void androidVideoCallBack(string type)
    {
        if(type.Equals("coin"))
        {
           fivehundredcoinsAdded.SetActive(true);
            
        }
        else if(type.Equals("star"))
        {
           fivestarsAdded.SetActive(true);
        }
    }

    [Header("获得金币提醒")]
    public GameObject fivehundredcoinsAdded;
    [Header("获得星星提醒")]
    public GameObject fivestarsAdded;
    public void VideoGetCoins()
    {
        // Read-modify-write on the stored total, e.g. 1200 becomes 1700.
        PlayerPrefs.SetInt("PlayerCurrency", PlayerPrefs.GetInt("PlayerCurrency")+ 500);
        UpdateMM();
        // Needs an active WeaponUpgrades in the scene; if FindObjectOfType returns null this line
        // throws after the coins have already been saved.
        FindObjectOfType<WeaponUpgrades>().Initializer();
    }
    public void VideoGetStars()
    {
        PlayerPrefs.SetInt("PlayerStars", PlayerPrefs.GetInt("PlayerStars") + 5);
        UpdateMM();
        FindObjectOfType<WeaponUpgrades>().Initializer();
    }
    public void Givetowhundred(){
         // Refreshes only the coin label, not the star label.
         PlayerPrefs.SetInt("PlayerCurrency", PlayerPrefs.GetInt("PlayerCurrency")+ 200);
        coinsText.text = "" + PlayerPrefs.GetInt("PlayerCurrency");
    }
    /// <summary>
    /// Writing 1 means the next Start shows the blue box; switchicons flips the boxes back without
    /// touching the stored key.
    /// </summary>
    public void GrantedCoins()
    {
        redgiftbox.SetActive(false);
        bluegiftbox.SetActive(true);
        PlayerPrefs.SetInt("Daily200",1);
    }
    public void switchicons(){
        redgiftbox.SetActive(true);
        bluegiftbox.SetActive(false);
    }
    public void GiveRewarded()
    {
        VideoBlueBox.SetActive(true);
    }

    /// <summary>
    /// Shows the scene-change ad every time a panel opens this way; OpenpanelAfteradd opens a panel
    /// with no ad.
    /// </summary>
    public void OpenPanel(GameObject panel)
    {
            panel.SetActive(true);

        myAdController._AdController.ShowChangeSceneAD();
    }
    public void OpenpanelAfteradd(GameObject panel)
    {
    
            panel.SetActive(true);
            
     

    }
    
    public void ClosePanel(GameObject panel)
    {
        panel.SetActive(false);
    }

    /// <summary>
    /// Loops forever, re-enabling RewardButton every 2 seconds until the coroutine is stopped or
    /// this object is destroyed; it runs only if started with StartCoroutine.
    /// </summary>
    IEnumerator CheckRewardedVideo()
    {
        while (true)
        {
            yield return new WaitForSeconds(2f);
            RewardButton.GetComponent<Button>().interactable = true;
            RewardButton.GetComponent<CanvasGroup>().alpha = 1;
            RewardButton.GetComponent<CanvasGroup>().interactable = true;
        }
    }

    [Header("看视频获得金币")]
    public GameObject VideoBlueBox;
    /// <summary>
    /// Swaps the video box for the coin notice; it does not change the stored balance.
    /// </summary>
    public void ShowRewardedAd(int reward)
    {
        VideoBlueBox.SetActive(false);

        fivehundredcoinsAdded.SetActive(true);
    }
   
    /// <summary>
    /// Packs 1 to 7 map to the seven coin bundles in ascending order; any other value does nothing.
    /// After each purchase request, the product metadata is refreshed.
    /// </summary>
    public void BuyCoins(int pack)
    {
        switch (pack)
        {

            case 1:
                InAppPurchaseScript.Instance.Buy1000Coins();
                InAppPurchaseScript.Instance.InitializeMetadata();
                break;
            case 2:
                InAppPurchaseScript.Instance.Buy1600Coins();
                InAppPurchaseScript.Instance.InitializeMetadata();
                break;
            case 3:
                InAppPurchaseScript.Instance.Buy3000Coins();
                InAppPurchaseScript.Instance.InitializeMetadata();
                break;
            case 4:
                InAppPurchaseScript.Instance.Buy7000Coins();
                InAppPurchaseScript.Instance.InitializeMetadata();
                break;
            case 5:
                InAppPurchaseScript.Instance.Buy15000Coins();
                InAppPurchaseScript.Instance.InitializeMetadata();
                break;
            case 6:
                InAppPurchaseScript.Instance.Buy40000Coins();
                InAppPurchaseScript.Instance.InitializeMetadata();
                break;
            case 7:
                InAppPurchaseScript.Instance.Buy100000Coins();
                InAppPurchaseScript.Instance.InitializeMetadata();
                break;
        }
    }

    public void RemoveAd()
    {
        InAppPurchaseScript.Instance.BuyRemoveAds();
        InAppPurchaseScript.Instance.InitializeMetadata();
    }
    public void CheckAvailableRewarded()
    {

    }


    /// <summary>
    /// Re-reads both totals from PlayerPrefs, so it reflects any write made before it is called.
    /// </summary>
    public void UpdateMM()
    {
        coinsText.text = "" + PlayerPrefs.GetInt("PlayerCurrency");
        StarsText.text = "" + PlayerPrefs.GetInt("PlayerStars");
    }

    /// <summary>
    /// With three pages and levelPartNo 0, one call shows page 1 and hides the others, and a second
    /// call shows page 2 and hides NextButton. With an empty list, Count - 1 is -1, so nothing is
    /// indexed and NextButton is hidden.
    /// </summary>
    public void NextLevelCanvas()
    {
        PreviousButton.SetActive(true);
        LevelsPanel.SetActive(true);
        if (levelPartNo < LevelsPart.Count- 1)
        {
            LevelsPart[++levelPartNo].SetActive(true);
            for (int i = 0; i < LevelsPart.Count; i++)
            {
                if(i != levelPartNo)
                LevelsPart[i].SetActive(false);
            }
        }
        if (levelPartNo >= LevelsPart.Count - 1)
        {
            NextButton.SetActive(false);

        }

    }
    /// <summary>
    /// The post-decrement hides the current page and then shows the one before it, e.g. index 2
    /// hides page 2 and shows page 1. Reaching 0 hides PreviousButton.
    /// </summary>
    public void PreviousLevelCanvas()
    {
               NextButton.SetActive(true);

        if (levelPartNo > 0)
        {
            LevelsPart[levelPartNo--].SetActive(false);
            LevelsPart[levelPartNo].SetActive(true);
        }
        if (levelPartNo <= 0)
        {
            PreviousButton.SetActive(false);

        }

    }
    /// <summary>
    /// Levels 0 to 19 load build index 1, and levels above 19 load build index 2. A negative level
    /// still switches the panels and shows the loading screen, but no scene is loaded.
    /// </summary>
    public void SelectLevel(int levelNo)
    {

        tipsManager.ShowTip();
        AudioManagerComponent.ButtonTapSound();
        selectedLevel = levelNo;
        LoadingPanel.SetActive(true);
        LevelsPanel.SetActive(false);
        mainArcher.SetActive(false);
        if (levelNo >= 0 && levelNo <= 19)
        {
                SceneManager.LoadSceneAsync(1);


        }
        else if (levelNo > 19)
        {
                SceneManager.LoadSceneAsync(2);


        }
    }




    /// <summary>
    /// Returns to a known state: all panels except the main menu are closed and paging is reset to
    /// the first page with only NextButton visible.
    /// </summary>
    public void LoadMainmenu()
    {
mainArcher.SetActive(true);
upgradeArcher.SetActive(false);
        Time.timeScale = 1;
        activateLevelSelect = false;
        AudioManagerComponent.ButtonTapSound();
        MainmenuPanel.SetActive(true);
        LevelsPanel.SetActive(false);
        InAppPurchasePanel.SetActive(false);
        SettingsPanel.SetActive(false);
        ExitPanel.SetActive(false);
        ShopPanel.SetActive(false);
        for (int i = 0; i < LevelsPart.Count; i++)
        {
            if (i == 0)
                LevelsPart[i].SetActive(true);
            else
                LevelsPart[i].SetActive(false);
        }
        levelPartNo = 0;
        PreviousButton.SetActive(false);
        NextButton.SetActive(true);
    }

    /// <summary>
    /// The first time level select opens, when no FirstPlay key exists, the difficulty panel
    /// appears and the main camera is turned off until SelectDifficulty turns it back on. The key
    /// is written immediately, so this happens only once.
    /// </summary>
    public void LoadLevelSelection()
    {
        activateLevelSelect = true;
        AudioManagerComponent.ButtonTapSound();
        LevelsPanel.SetActive(true);
        MainmenuPanel.SetActive(false);
        ExitPanel.SetActive(false);
        if (!PlayerPrefs.HasKey("FirstPlay"))
        {
            difficultyPanel.SetActive(true);
            mainCamera.SetActive(false);
            PlayerPrefs.SetInt("FirstPlay", 1);
        }
        myAdController._AdController.ShowChangeSceneAD();
    }

    /// <summary>
    /// Only shows the exit confirmation panel; it does not quit.
    /// </summary>
    public void ExitGame()
    {
        AudioManagerComponent.ButtonTapSound();
        LevelsPanel.SetActive(false);
        MainmenuPanel.SetActive(false);
        ExitPanel.SetActive(true);
    }



    public void InAppPurchase()
    {
        AudioManagerComponent.ButtonTapSound();

mainArcher.SetActive(false);
upgradeArcher.SetActive(false);
        InAppPurchasePanel.SetActive(true);
        MainmenuPanel.SetActive(false);
        ShopPanel.SetActive(false);
    }

    /// <summary>
    /// Opens the store page in the external browser or store app.
    /// </summary>
    public void rateIt(){
        AudioManagerComponent.ButtonTapSound();
      
        Application.OpenURL("https://itunes.apple.com/us/app/example-app/id1000000001?ls=1&mt=8");
    }

    public void MoreGames(){
        AudioManagerComponent.ButtonTapSound();
        Application.OpenURL("https://itunes.apple.com/us/developer/example-studio/id1000000002?mt=8");
    }

    [Space(20)]
    public GameObject difficultyPanel;
    public GameObject mainCamera;
    public GameObject easyOn;
    public GameObject easyOff;
    public GameObject mediumOn;
    public GameObject mediumOff;
    public GameObject hardOn;
    public GameObject hardOff;
    public GameObject bonus;
    public GameObject redgiftbox;
    public GameObject bluegiftbox;
    /// <summary>
    /// Expects 0, 1 or 2. The value is saved first, so SetDifficultyImagesSettings reads the new
    /// choice.
    /// </summary>
    public void SelectDifficulty(int difficulty)
    {
        PlayerPrefs.SetInt("Difficulty", difficulty);
        difficultyPanel.SetActive(false);
        SetDifficultyImagesSettings();
        mainCamera.SetActive(true);
    }

    /// <summary>
    /// A missing key reads as 0 and shows easy; a stored value outside 0 to 2 leaves all six images
    /// unchanged.
    /// </summary>
    void SetDifficultyImagesSettings()
    {
       int difficulty = PlayerPrefs.GetInt("Difficulty");
        if(difficulty == 0)
        {
             easyOn.SetActive(true);  
            easyOff.SetActive(false);
            mediumOn.SetActive(false);
            mediumOff.SetActive(true);
            hardOn.SetActive(false);
            hardOff.SetActive(true);
        }
        else if(difficulty == 1)
        {
     
            easyOn.SetActive(false);
            easyOff.SetActive(true);
            mediumOn.SetActive(true);
            mediumOff.SetActive(false);
            hardOn.SetActive(false);
            hardOff.SetActive(true);
        }
        else if(difficulty ==2)
        {
            easyOn.SetActive(false);
            easyOff.SetActive(true);
            mediumOn.SetActive(false);
            mediumOff.SetActive(true);
            hardOn.SetActive(true);
            hardOff.SetActive(false);
        }
    }

    


    /// <summary>
    /// Closes the bonus panel, restores the main menu and archer, and refreshes the totals, which
    /// may have changed while the bonus panel was open.
    /// </summary>
    public void Backrrward(){
        bonus.SetActive(false);
        MainmenuPanel.SetActive(true);
        mainArcher.SetActive(true);
        UpdateMM();
        
    }
}
