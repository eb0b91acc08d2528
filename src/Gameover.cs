/*
 * Drives the game-over screen and the reward that can follow it. activateGameoverPanel acts only
 * while the level is unfinished and enemies remain: it writes a cause text for gameoverReason 0, 1
 * or 2, then after one second loadGameoverPanel pauses time and shows the panel with a matching
 * reward-button sprite. ShowRewardAd starts a video, and HandleVideoRewarded routes the reward
 * either to SetReward here or to LevelCompletion. SetReward calls RewardPlayer, which picks
 * respawn, arrows or extra time by reason, then clears the reason to -1.
 */
using UnityEngine;
using UnityEngine.UI;
using CnControls;

public class Gameover : MonoBehaviour
{
	/// <summary>
	/// Cause code read by every branch here; -1 means nothing is pending. It is static and so
	/// outlives this object, which is why Start and RewardPlayer put it back to -1.
	/// </summary>
	public static int gameoverReason = -1;
	public static bool isRewardAdWatched = false;
	private static bool isExecuted=false;

    private AudioManager AudioManagerComponent;	//used to call methods in AudioManager script
    private Timer timerComponent;	//used to call methods in Timer script
    private CustomControls playerControlComponent;	//used to call methods in CustomControls script attached to Player
    /// <summary>
    /// Indexed to match the saved character number read in Start.
    /// </summary>
    public CustomControls[] players;//array of players

    public SimpleJoystick joystickComponent;	
    public GameObject BGMusic;
    public Text gameoverCauseText;
    public GameObject Control0Canvas;	
    public GameObject Control1Canvas;	
    public GameObject gameoverPanel;

    [Space(3)]
    public Text rewardedMsgText;
    public Button rewardButton;


    [Space(3)]
    public Sprite respawnSprite;
    public Sprite arrowsSprite;
    public Sprite timerSprite;

    /// <summary>
    /// Activates only players[index] and makes it the control target. For example, index 1 of 3
    /// leaves players 0 and 2 inactive.
    /// </summary>
    void CharacterChanged (int index){
        for (int i=0; i<players.Length; i++){

            if(i == index){
                players [i].gameObject.SetActive (true);
                playerControlComponent = players[i];
        }
        else{
             players [i].gameObject.SetActive (false);
        }
     
     }}

    void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so players[0] is picked by default.
        int equippedCharacterNo = PlayerPrefs.GetInt("EuippedCharacterNo");

        for(int i=0; i<players.Length; i++){
            if(i == equippedCharacterNo){
                playerControlComponent = players[i];
            }
            // Per-index flag keys are built by appending i, as in "EuippedCharacterNo2". If
            // several flags are 1, the last index wins, because each CharacterChanged call
            // overrides the one before.
            if(PlayerPrefs.GetInt("EuippedCharacterNo" +i) == 1){
                CharacterChanged (i);
            }
        }

    	isExecuted=false;
        AudioManagerComponent = GetComponent<AudioManager>();
        timerComponent = GetComponent<Timer>();
        Gameover.gameoverReason = -1;
        isRewardAdWatched = false;    	

    }

    public void activateGameoverPanel()
    {
        // The ad is requested before the guard below, so it runs even when no game over is shown.
        myAdController._AdController.ShowChangeSceneAD();
    	rewardButton.interactable = true;
    	rewardButton.image.raycastTarget = true;	  
      
    	if(LevelCompletion.isLevelCompleted==false && EnemiesCount.currentEnemiesCount > 0){
             BGMusic.GetComponent<BGMusic>().StartSlowVol();
    		if(gameoverReason==0){
    			gameoverCauseText.text = "你死了";
    		}
    		else if(gameoverReason==1){
    			gameoverCauseText.text = "箭用光了";
    		}
    		else if(gameoverReason==2){
    			gameoverCauseText.text = "时间到了";
    		}
    		joystickComponent.ResetJoystick();
    		// Invoke uses scaled time, which is not yet 0, so the call fires. loadGameoverPanel
    		// checks again because the level may finish during that second.
    		Invoke("loadGameoverPanel",1f);
    	}
    }

    void loadGameoverPanel()
    {
    	if(LevelCompletion.isLevelCompleted==false && EnemiesCount.currentEnemiesCount > 0){
            Mainmenu.adAttempts++;

	    	AudioManagerComponent.GameoverSound();
	    	Control0Canvas.SetActive(false);
	    	gameoverPanel.SetActive(true);
	    	// Pauses play. RespawnPlayer, RewardArrows and ExtraTime each set it back to 1.
	    	Time.timeScale = 0;

	    	if(gameoverReason==0){
	    		rewardButton.GetComponent<Image>().sprite = respawnSprite;
	    	}
	    	else if(gameoverReason==1){
	    		rewardButton.GetComponent<Image>().sprite = arrowsSprite;
	    	}
	    	else if(gameoverReason==2){
	    		rewardButton.GetComponent<Image>().sprite = timerSprite;
	    	}
    	}
    }

    public void HandleVideoRewarded()
    {

        // Cases 2 and 3 are weapon videos with saved counters. ShowRewardAd sets 0, so a game-over
        // video skips both branches.
        int videoCase=myAdController._AdController.RewaredVideoCase;
        if (videoCase == 2)
        {
            int videosWatched = PlayerPrefs.GetInt("Arrowvideo") + 1;
            PlayerPrefs.SetInt("Arrowvideo", videosWatched);
            FindObjectOfType<WeaponUpgrades>().deactivebutton();
            // The 40th case-2 video raises the counter from 39 to 40 and grants the bow. Because
            // the test is >=, every later one grants it too.
            if (videosWatched >= 40)
            {
                FindObjectOfType<WeaponUpgrades>().RewardBow();
            }
            FindObjectOfType<Mainmenu>().chkremaningrwdvid();
        }
        if(videoCase == 3)
        {
            int videosWatched = PlayerPrefs.GetInt("Bowvideo") + 1;
            PlayerPrefs.SetInt("Bowvideo", videosWatched);
            FindObjectOfType<WeaponUpgrades>().deactivebutton();
            FindObjectOfType<Mainmenu>().chkremaningrwdvid();
            if (videosWatched >= 50)
            {
                FindObjectOfType<WeaponUpgrades>().RewardArrow();
            }
        }
        // A reason of 0 or more routes the reward to this screen, unless the level is completed:
        // then it goes to level completion.
        if (gameoverReason >= 0 && !LevelCompletion.isLevelCompleted)
        {
            FindObjectOfType<Gameover>().SetReward();
        }
        else
        {
            if (LevelCompletion.isLevelCompleted == true)
            {
                FindObjectOfType<LevelCompletion>().SetReward();
            }
        }

        // Counts every rewarded video, whatever its case.
        PlayerPrefs.SetInt("TotalAdsWatched",(PlayerPrefs.GetInt("TotalAdsWatched") + 1 ));
    }

    void removeText()
    {
    	rewardedMsgText.gameObject.SetActive(false);
    }

    public void SetReward()
    {
    	isExecuted=true;
		rewardButton.interactable = false;
    	rewardButton.image.raycastTarget = false;
    	
    	// Controls come back before RewardPlayer runs, and RewardPlayer sets the same objects
    	// again.
    	Control0Canvas.SetActive(true);
		Control1Canvas.SetActive(true);
		gameoverPanel.SetActive(false);

    	if(gameoverReason==0){
    		RewardPlayer();
    		rewardedMsgText.gameObject.SetActive(true);
    		rewardedMsgText.text = "复活成功";
    		// The message hides after two scaled seconds. RewardPlayer has already restored
    		// timeScale for reasons 0 to 2, so the timer runs.
    		Invoke("removeText",2f);
    	}
    	else if(gameoverReason==1){
    		RewardPlayer();
    		rewardedMsgText.gameObject.SetActive(true);
			rewardedMsgText.text = "获得弓箭奖励";
			Invoke("removeText",2f);
    	}
    	else if(gameoverReason==2){
    		RewardPlayer();
    		rewardedMsgText.gameObject.SetActive(true);
			rewardedMsgText.text = "获得时间奖励";
			Invoke("removeText",2f);
    	}

		joystickComponent.ActivateJoystick();
    }

    public void RewardPlayer(){
    	// Each reason calls givestemina on whichever CustomControls FindObjectOfType returns.
    	CustomControls.isPlayerDead = false;
    	if(gameoverReason == 0){
    		RespawnPlayer();
    		FindObjectOfType<CustomControls>().givestemina();
    	}
    	else if(gameoverReason == 1){
    		RewardArrows();
    		FindObjectOfType<CustomControls>().givestemina();
    	}
    	else if(gameoverReason == 2){
    		ExtraTime();	
    		FindObjectOfType<CustomControls>().givestemina();	
    	}

    	gameoverPanel.SetActive(false);
    	Control0Canvas.SetActive(true);
		Control1Canvas.SetActive(true);
        BGMusic.SetActive(true);

        // Clearing the reason stops a later video from routing to SetReward again, since
        // HandleVideoRewarded only goes there for a reason of 0 or more.
        Gameover.gameoverReason = -1;
        isRewardAdWatched = true;
    }


	void LoadAd(){
    
    }

	public void ShowRewardAd(){
		AudioManagerComponent.ButtonTapSound();
        // This video is not a weapon video, whatever the shop's last video set.
        myAdController._AdController.RewaredVideoCase = 0;
        // The "gameover" string is passed as-is to the ad controller.
        myAdController._AdController.showVideo("gameover");
	}

	public void RespawnPlayer(){
		playerControlComponent.transform.tag = "Untagged";

		CustomControls.isPlayerDead = false;
		gameoverPanel.SetActive(false);
		Control0Canvas.SetActive(true);
		Control1Canvas.SetActive(true);
		Time.timeScale = 1;
		playerControlComponent.Respawn();
		BGMusic.GetComponent<BGMusic>().StartHighVol();
	}

	public void RewardArrows(){
		CustomControls.isPlayerDead = false;

        gameoverPanel.SetActive(false);
        Control0Canvas.SetActive(true);
		Control1Canvas.SetActive(true);
		Time.timeScale = 1;
		// Acts on the character picked in Start or CharacterChanged.
		playerControlComponent.GrantArrows();
	}

	public void ExtraTime(){
		CustomControls.isPlayerDead = false;
        gameoverPanel.SetActive(false);
		Control0Canvas.SetActive(true);
		Control1Canvas.SetActive(true);
		Time.timeScale = 1;
		// Uses the Timer found on this GameObject in Start.
		timerComponent.GrantExtraTimer();
	}


}
