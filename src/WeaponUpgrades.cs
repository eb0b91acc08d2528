/*
 * WeaponUpgrades
 * Used to configure the Upgrades panel.
 * Controls the upgradation/selection of items from the bow, 
 * arrows and players panels.
 * Upgrades are based on the Player Score/Stars.
 */

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the shop. All ownership and equipped state lives in PlayerPrefs under keys of the form
/// name plus index. The lists for each category are indexed by tier and must match the price and
/// star arrays; tier 0 is the free starter.
/// </summary>
public class WeaponUpgrades : MonoBehaviour
{
	//Player data stored in Player Prefs.
	public static int selectedCharacterNo, selectedBowNo, selectedArrowNo;

	//private data
	private int currentSelection, totalCoins;
	private string seletedWeapon;
	private bool anyCharacterPurchased, anyArrowPurchased, anyBowPurchased;
	private bool purchaseStatus;
	// Set when a video offers tier 8, so only that confirm is free.
	private bool rewardSelection;

    /*
     * Data used to CompareTo and alot appropriate number of stars for upgradation requirements.
     * Character, Arrows and Bow prices and star requirements.
     */
    private int[] characterPrices = { 0, 800, 1200, 1700, 2800, 4000, 5500, 8000, 12000 };
    private int[] bowPrices = { 0, 1000, 1500, 2200, 3400, 5000, 7600, 11000, 17000 };
    private int[] arrowPrices = { 0, 600, 900, 1300, 2000, 3000, 4500, 6500, 10000 };
    private int[] requiredCharacterStars = {0, 12, 19, 25, 34, 42, 49, 59, 69};
    private int[] requiredArrowStars = { 0, 11, 18, 26, 33, 41, 48, 58, 68 };
    private int[] requiredBowStars = { 0, 13, 20, 28, 35, 43, 50, 60, 70 };
	
	//Link to prefabs from the inspector, needs no include.
    public GameObject GameManager;
    public AudioManager audioComponent;

    [Space(3)]
    public GameObject shopPanel, gameoverPanel, completePanel, pausePanel, confirmationPanel, EquipPanel;

    [Space(3)]
    public GameObject charactersUpgradePanel, bowsUpgradePanel, arrowsUpgradePanel, weaponSelectPanel, characterAcceptButton, bowAcceptButton, arrowAcceptButton;
    
    [Space(2)]
    public Text playerCurrencyText, playerStarsText, msgText;
    public Button characterPanelButton;
    public Button arrowPanelButton;
    public Button bowPanelButton;
    public Sprite unselectedCharactersButton;
    public Sprite unselectedArrowsButton;
    public Sprite unselectedBowsButton;
    public Sprite selectedCharactersButton;
    public Sprite selectedArrowsButton;
    public Sprite selectedBowsButton;

    [Space(3)]
	public GameObject mainArcher, upgradeArcher;

    [Space(2)]
    [Header("Bows:")]
	public List<GameObject> selectLockImages;
    [Space(2)]
    public List<GameObject> selectedImages;
    [Space(2)]
    public List<Text> bowPriceText;
	[Space(2)]
	public List<Text> bowStarsText;
    [Space(2)]
    public List<GameObject> bowsButtons;

    [Space(2)]
    [Header("Arrows:")]
    [Space(2)]
    public List<GameObject>  selectArrowLockImages;
    [Space(2)]
    public List<GameObject> selectedArrowImages;
	[Space(2)]
	public List<Text> arrowPriceText;
	[Space(2)]
	public List<Text> arrowStarsText;
	[Space(2)]
	public List<GameObject> arrowButtons;

    [Space(3)]
    [Header("BOWS:")]
    public List<GameObject> playerBows;
    [Space(2)]
    [Header("ARROWS:")]
    public List<GameObject> playerArrows;

    [Header("Characters:")]
	[Space(2)]
	public List<GameObject> selectCharacterLockImages;
    [Space(2)]
    public List<GameObject> selectedCharacterImages;
	[Space(2)]
	public List<Text> characterPriceText;
	[Space(2)]
	public List<Text> characterStarsText;
	[Space(2)]
	public List<GameObject> characterButtons;
	[Space(2)]
	public List<GameObject> characters;

	public GameObject notEnoughCoinsPanel;

	public Button Bow;
	public Button Arrow;
	public GameObject bowtimer, Arrowtimer;
    // Use this for initialization

    void Awake()
	{
        UnityEngine.GameObject.Find("GameManager").GetComponent<Mainmenu>().UpdateMM();
        Initializer ();
		UpdateSelectedBow ();
		UpdatedSelectedArrows ();
		UpdatedSelectedCharacters ();
        GameManager.GetComponent<Mainmenu>().UpdateMM();
    }
	// Update is called once per frame
	void Update ()
	{
#if UNITY_EDITOR
		// In the editor only, pressing D wipes all saved prefs, including coins, stars and owned items.
		if (Input.GetKeyDown (KeyCode.D)) {
			PlayerPrefs.DeleteAll ();
		}
#endif
		// Refreshed every frame from PlayerPrefs, so the display follows any write without a
		// direct update.
		playerCurrencyText.text = ""+PlayerPrefs.GetInt("PlayerCurrency");
		playerStarsText.text = ""+PlayerPrefs.GetInt ("PlayerStars");
	}

	public void Initializer(){
		seletedWeapon = "characters";
		totalCoins = PlayerPrefs.GetInt ("PlayerCurrency");

        /* 
         * get playerStars; compare starreqyrement; set price/star requirement for each upgrade.
         */
        int playerStars = PlayerPrefs.GetInt ("PlayerStars");
		// Each counter ends as the number of tiers whose star requirement is met, so index i is
		// unlocked while i <= counter. With 30 stars: bows 13, 20 and 28 pass, counter 3, bows 1
		// to 3 open.
		int bowUpgradeCounter = 0;
		// These checks rely on each requirement array rising tier by tier; an unsorted table would
		// unlock by count rather than by the tier's own value.
		if (playerStars >= requiredBowStars [1]) {
			bowUpgradeCounter += 1;
		}
		if (playerStars >= requiredBowStars [2]) {
			bowUpgradeCounter += 1;
		}
		if (playerStars >= requiredBowStars [3]) {
			bowUpgradeCounter += 1;
		}
		if (playerStars >= requiredBowStars [4]) {
			bowUpgradeCounter += 1;
		}
		if (playerStars >= requiredBowStars [5]) {
			bowUpgradeCounter += 1;
		}
		if (playerStars >= requiredBowStars [6]) {
			bowUpgradeCounter += 1;
		}
		if (playerStars >= requiredBowStars [7]) {
			bowUpgradeCounter += 1;
		}
		if (playerStars >= requiredBowStars [8]) {
			bowUpgradeCounter += 1;
		}
		int arrowUpgradeCounter = 0;
		if (playerStars >= requiredArrowStars [1]) {
			arrowUpgradeCounter += 1;
		}
		if (playerStars >= requiredArrowStars [2]) {
			arrowUpgradeCounter += 1;
		}
		if (playerStars >= requiredArrowStars [3]) {
			arrowUpgradeCounter += 1;
		}
		if (playerStars >= requiredArrowStars [4]) {
			arrowUpgradeCounter += 1;
		}
		if (playerStars >= requiredArrowStars [5]) {
			arrowUpgradeCounter += 1;
		}
		if (playerStars >= requiredArrowStars [6]) {
			arrowUpgradeCounter += 1;
		}
		if (playerStars >= requiredArrowStars [7]) {
			arrowUpgradeCounter += 1;
		}
		if (playerStars >= requiredArrowStars [8]) {
			arrowUpgradeCounter += 1;
		}
		int characterUpgradeCounter = 0;
		if (playerStars >= requiredCharacterStars [1]) {
			characterUpgradeCounter += 1;
		}
		if (playerStars >= requiredCharacterStars [2]) {
			characterUpgradeCounter += 1;
		}
		if (playerStars >= requiredCharacterStars [3]) {
			characterUpgradeCounter += 1;
		}
		if (playerStars >= requiredCharacterStars [4]) {
			characterUpgradeCounter += 1;
		}
		if (playerStars >= requiredCharacterStars [5]) {
			characterUpgradeCounter += 1;
		}
		if (playerStars >= requiredCharacterStars [6]) {
			characterUpgradeCounter += 1;
		}
		if (playerStars >= requiredCharacterStars [7]) {
			characterUpgradeCounter += 1;
		}
		if (playerStars >= requiredCharacterStars [8]) {
			characterUpgradeCounter += 1;
		}

		//Check for purchases and equipped items
		for(int i = 1; i < arrowButtons.Count; i++) {
			if (PlayerPrefs.GetInt ("arrowPurchaseStatus" + i) == 1) {
				anyArrowPurchased = true;
				break;
			} else {
				anyArrowPurchased = false;
			}
		}
		for(int i = 1; i < bowsButtons.Count; i++) {
			if (PlayerPrefs.GetInt ("bowPurchaseStatus" + i) == 1) {
				anyBowPurchased = true;
				break;
			} else {
				anyBowPurchased = false;
			}
		}
			for(int i = 1; i < characterButtons.Count; i++) {
			if (PlayerPrefs.GetInt ("characterPurchaseStatus" + i) == 1) {
				anyCharacterPurchased = true;
				break;
			} else {
				anyCharacterPurchased = false;
			}
		}

		// When nothing beyond the starter is owned, item 0 is written as owned and equipped, so a
		// first run always has something equipped.
		if (!anyArrowPurchased) {
			PlayerPrefs.SetInt ("arrowPurchaseStatus" + 0, 1);
			arrowPriceText [0].text = "装备";
			arrowPriceText [0].color = Color.white;
			PlayerPrefs.SetInt ("EuippedArrowNo" + 0, 1);
			selectedArrowImages [0].SetActive(true);
		}
		if (!anyBowPurchased) {
			PlayerPrefs.SetInt ("bowPurchaseStatus" + 0, 1);
			bowPriceText [0].text = "装备";
			bowPriceText [0].color = Color.white;
			PlayerPrefs.SetInt ("EuippedBowNo" + 0, 1);
			selectedImages [0].SetActive(true);
		}
		if (!anyCharacterPurchased) {
			PlayerPrefs.SetInt ("characterPurchaseStatus" + 0, 1);
			characterPriceText [0].text = "装备";
			characterPriceText [0].color = Color.white;
			PlayerPrefs.SetInt ("EuippedCharacterNo" + 0, 1);
			selectedImages [0].SetActive(true);
		}

		//Check which is equipped
		for (int i = 1; i < bowsButtons.Count; i++) {

			// Prices are compared with the stored currency rather than totalCoins. The red colour
			// is never reset here, so it stays until another path sets the colour.
			if (bowPrices [i] > PlayerPrefs.GetInt ("PlayerCurrency")) {
				bowPriceText [i].color = Color.red;
			}

			// Unpurchased items show their price. A purchased item inside the unlocked range has
			// its label cleared just below.
			if (PlayerPrefs.GetInt ("bowPurchaseStatus" + i) == 0) {
				bowPriceText [i].text = "" + bowPrices [i] + "金币";
			}
			// Within the star range the button is clickable. Outside it, an item still stays
			// usable if it was already bought, so losing stars never locks owned items.
			if (i <= bowUpgradeCounter) {
				bowsButtons [i].GetComponent <Image> ().raycastTarget = true;
				selectLockImages [i].gameObject.SetActive (false);
				bowsButtons [i].GetComponent <Button> ().interactable = true;
				if (PlayerPrefs.GetInt ("bowPurchaseStatus" + i) == 1) {
					selectLockImages [i].gameObject.SetActive (false);
					bowPriceText [i].text = "";
					bowStarsText [i].gameObject.SetActive (false);
					bowsButtons [i].GetComponent <Button> ().interactable = true;
				}
			} else {
				if (PlayerPrefs.GetInt ("bowPurchaseStatus" + i) == 0) {
					selectLockImages [i].gameObject.SetActive (true);
					bowsButtons [i].GetComponent <Image> ().raycastTarget = false;
					bowStarsText [i].gameObject.SetActive (true);
					bowStarsText [i].text = "需达 " + requiredBowStars [i];

					bowsButtons [i].GetComponent <Button> ().interactable = false;
				} else {
					selectLockImages [i].gameObject.SetActive (false);
					bowPriceText [i].text = "";
					bowStarsText [i].gameObject.SetActive (false);
					bowsButtons [i].GetComponent <Button> ().interactable = true;
				}
			}
		}

		for (int i = 1; i < arrowButtons.Count; i++) {
			if (arrowPrices [i] > PlayerPrefs.GetInt ("PlayerCurrency")) {
				arrowPriceText [i].color = Color.red;
			}

			if (PlayerPrefs.GetInt ("arrowPurchaseStatus" + i) == 0) {
				arrowPriceText [i].text = "" + arrowPrices [i] + "金币";
			}
			if (i <= arrowUpgradeCounter) {
				arrowButtons [i].GetComponent <Image> ().raycastTarget = true;
				selectArrowLockImages [i].gameObject.SetActive (false);
				arrowButtons [i].GetComponent <Button> ().interactable = true;
				if (PlayerPrefs.GetInt ("arrowPurchaseStatus" + i) == 1) {
					selectArrowLockImages [i].gameObject.SetActive (false);
					arrowPriceText [i].text = "";
					arrowStarsText [i].gameObject.SetActive (false);
					arrowButtons [i].GetComponent <Button> ().interactable = true;
				}
			} else {
				if (PlayerPrefs.GetInt ("arrowPurchaseStatus" + i) == 0) {
					selectArrowLockImages [i].gameObject.SetActive (true);
					arrowButtons [i].GetComponent <Image> ().raycastTarget = false;
					arrowStarsText [i].gameObject.SetActive (true);
					arrowStarsText [i].text = "需达 " + requiredArrowStars [i];
					arrowButtons [i].GetComponent <Button> ().interactable = false;
				} else {
					selectArrowLockImages [i].gameObject.SetActive (false);
					arrowPriceText [i].text = "";
					arrowStarsText [i].gameObject.SetActive (false);
					arrowButtons [i].GetComponent <Button> ().interactable = true;
				}
			}
		}
		for (int i = 1; i < characterButtons.Count; i++) {
			if (characterPrices [i] > PlayerPrefs.GetInt ("PlayerCurrency")) {
				characterPriceText [i].color = Color.red;
			}

			if (PlayerPrefs.GetInt ("characterPurchaseStatus" + i) == 0) {
				characterPriceText [i].text = "" + characterPrices [i] + "金币";
			}
			if (i <= characterUpgradeCounter) {
				characterButtons [i].GetComponent <Image> ().raycastTarget = true;
				selectCharacterLockImages [i].gameObject.SetActive (false);
				characterButtons [i].GetComponent <Button> ().interactable = true;
				if (PlayerPrefs.GetInt ("characterPurchaseStatus" + i) == 1) {
					selectCharacterLockImages [i].gameObject.SetActive (false);
					characterPriceText [i].text = "";
					characterStarsText [i].gameObject.SetActive (false);
					characterButtons [i].GetComponent <Button> ().interactable = true;
				}
			} else {
				if (PlayerPrefs.GetInt ("characterPurchaseStatus" + i) == 0) {
					selectCharacterLockImages [i].gameObject.SetActive (true);
					characterButtons [i].GetComponent <Image> ().raycastTarget = false;
					characterStarsText [i].gameObject.SetActive (true);
					characterStarsText [i].text = "需达 " + requiredCharacterStars [i];
					characterButtons [i].GetComponent <Button> ().interactable = false;
				} else {
					selectCharacterLockImages [i].gameObject.SetActive (false);
					characterPriceText [i].text = "";
					characterStarsText [i].gameObject.SetActive (false);
					characterButtons [i].GetComponent <Button> ().interactable = true;
				}
			}
		}

		// Runs after the price pass so the equipped label and white colour overwrite a price or a
		// cleared label for the equipped item.
		for (int i = 0; i < arrowButtons.Count; i++) {
			if ((PlayerPrefs.GetInt ("arrowPurchaseStatus" + i) == 1) && (PlayerPrefs.GetInt ("EuippedArrowNo" + i) == 1)) {
				arrowPriceText [i].text = "装备";
				selectedArrowImages [i].SetActive(true);
				arrowPriceText [i].color = Color.white;
			} else {
				selectedArrowImages [i].SetActive(false);
			}
		}
		for (int i = 0; i < bowsButtons.Count; i++) {
			if ((PlayerPrefs.GetInt ("bowPurchaseStatus" + i) == 1) && (PlayerPrefs.GetInt ("EuippedBowNo" + i) == 1)) {
				bowPriceText [i].text = "装备";
				selectedImages [i].SetActive(true);
				bowPriceText [i].color = Color.white;
			} else {
				selectedImages [i].SetActive(false);
			}
		}
		for (int i = 0; i < characterButtons.Count; i++) {
			if ((PlayerPrefs.GetInt ("characterPurchaseStatus" + i) == 1) && (PlayerPrefs.GetInt ("EuippedCharacterNo" + i) == 1)) {
				characterPriceText [i].text = "装备";
				selectedCharacterImages [i].SetActive(true);
				characterPriceText [i].color = Color.white;
			} else {
				selectedCharacterImages [i].SetActive(false);
			}
		}

	}

	public void SelectBow (int bowNo)
	{
		// A stored equipped flag of 1 means this item is already worn, so only the message shows
		// and nothing changes.
		if (PlayerPrefs.GetInt ("EuippedBowNo" + bowNo) == 0) {
			currentSelection = bowNo;
			rewardSelection = false;
			// Item 0 is never bought, even when its purchase flag reads 0; it goes to the equip
			// path instead.
			if (( PlayerPrefs.GetInt ("bowPurchaseStatus" + currentSelection) == 0) && (bowNo > 0)) {
				// Uses the cached totalCoins, which is only refreshed by Initializer, GrantCoins
				// and purchases, not by Update.
				if (totalCoins >= bowPrices[bowNo]) {
					for (int i = 0; i < selectLockImages.Count; i++) {
						if (currentSelection == i) {
                            selectedImages [currentSelection].SetActive (true);
                            confirmationPanel.SetActive (true);
							// selectedBowNo is set before confirmation so PurchaseSelection can
							// look up the price of the pending item.
							selectedBowNo = currentSelection;
							// Tells UpdateEuippedStatus to clear the highlight of a pending
							// purchase that was not completed.
							purchaseStatus = true;
						} else {
							selectedImages [i].SetActive (false);
						}
					}
				} else {
					NotEnoughCoinsActive (true);
				}
			}
			else {
				for(int i = 0; i < selectLockImages.Count; i++) {
					if (currentSelection == i) {
						selectedImages [currentSelection].SetActive (true);
                        EquipPanel.SetActive (true);
                        bowAcceptButton.SetActive (true);
					} else {
						selectedImages [i].SetActive (false);
					}
				}
			}
		} else {
			msgText.text = "已装备";
			Invoke ("RemoveMsg", 1f);
		}
	}

	public void videoRewardWeapon(int a){
		// RewaredVideoCase records which reward this video pays out.
		myAdController._AdController.RewaredVideoCase = a;
		myAdController._AdController.showVideo ("gameover");
		GameObject.FindObjectOfType<Mainmenu> ().chkremaningrwdvid ();
		// The 300-second wait re-enables the reward buttons that deactivebutton turns off.
		StartCoroutine (TimerRewardedVideo ());
	}

	public void deactivebutton()
	{
		Bow.interactable = false;
		Arrow.interactable = false;
		Arrowtimer.SetActive (true);
		bowtimer.SetActive (true);
		print ("Now deactivated for 5 minutes");
	}

	IEnumerator TimerRewardedVideo(){
		// Five minutes, matching the message printed in deactivebutton.
		yield return new WaitForSeconds (300f);
		Bow.interactable = true;
		Arrow.interactable = true;
		print ("Now activated");
	}

	public void RewardBow(){
		print ("bow Rewarded");
		// The reward path always targets tier 8, skipping both the price and the star checks that
		// SelectBow applies.
		int bowNo = 8;
		if (PlayerPrefs.GetInt ("EuippedBowNo" + bowNo) == 0) {
			currentSelection = bowNo;
			rewardSelection = true;
			if (( PlayerPrefs.GetInt ("bowPurchaseStatus" + currentSelection) == 0) && (bowNo > 0)) {
				for (int i = 0; i < selectLockImages.Count; i++) {
					if (currentSelection == i) {
						selectedImages [currentSelection].SetActive (true);
						confirmationPanel.SetActive (true);
						selectedBowNo = currentSelection;
						purchaseStatus = true;
					} else {
						selectedImages [i].SetActive (false);
					}
				}
			}
		}
	}

	public void RewardArrow(){
		print ("Arrow Rewarded");
		int arrowNo = 8;
		if (PlayerPrefs.GetInt ("EuippedArrowNo" + arrowNo) == 0) {
			currentSelection = arrowNo;
			rewardSelection = true;
			if (( PlayerPrefs.GetInt ("arrowPurchaseStatus" + currentSelection) == 0) && (arrowNo > 0)) {
				for (int i = 0; i < selectArrowLockImages.Count; i++) {
					if (currentSelection == i) {
						selectedArrowImages [currentSelection].SetActive (true);
						confirmationPanel.SetActive (true);
						selectedArrowNo = currentSelection;
						purchaseStatus = true;
					} else {
						selectedArrowImages [i].SetActive (false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Relies on seletedWeapon matching the open panel and on currentSelection having been set by a
	/// Select or Reward call.
	/// </summary>
	public void PurchaseSelection()
	{
		if (seletedWeapon.Equals ("bows")) {
			// Tier 8 is the reward tier: it is marked owned without charging coins when it came
			// from a video; a tap pays its price below.
			if (currentSelection == 8 && rewardSelection) {
				PlayerPrefs.SetInt ("bowPurchaseStatus" + currentSelection, 1);
				bowPriceText [selectedBowNo].text = "装备";
				selectedImages [currentSelection].SetActive (false);
			} else {
				// Price is checked again because coins may have changed between selection and
				// confirmation. If this fails, nothing is written and the code below still runs.
				if (currentSelection > 0 && totalCoins >= bowPrices [selectedBowNo]) {
					PlayerPrefs.SetInt ("bowPurchaseStatus" + currentSelection, 1);
					bowPriceText [selectedBowNo].text = "装备";
					// Coins are written to PlayerPrefs straight after the deduction so the balance
					// and the ownership flag are stored together.
					totalCoins -= bowPrices [selectedBowNo];
					PlayerPrefs.SetInt ("PlayerCurrency", totalCoins);
					playerCurrencyText.text = "" + totalCoins;
					selectedImages [currentSelection].SetActive (false);
				}
			}
		} else if (seletedWeapon.Equals ("arrows")) {
			if (currentSelection == 8 && rewardSelection) {
				PlayerPrefs.SetInt ("arrowPurchaseStatus" + currentSelection, 1);
				arrowPriceText [selectedArrowNo].text = "装备";
				selectedArrowImages [currentSelection].SetActive (false);
			} else {
				if (currentSelection > 0 && totalCoins >= arrowPrices [selectedArrowNo]) {
					PlayerPrefs.SetInt ("arrowPurchaseStatus" + currentSelection, 1);
					arrowPriceText [selectedArrowNo].text = "装备";
					totalCoins -= arrowPrices [selectedArrowNo];
					PlayerPrefs.SetInt ("PlayerCurrency", totalCoins);
					playerCurrencyText.text = "" + totalCoins;
					selectedArrowImages [currentSelection].SetActive (false);
				}
			}
		} else if (seletedWeapon.Equals ("characters")) {
			if (currentSelection > 0 && totalCoins >= characterPrices [selectedCharacterNo]) { 
				PlayerPrefs.SetInt ("characterPurchaseStatus" + currentSelection, 1);
				characterPriceText [selectedCharacterNo].text = "装备";
				totalCoins -= characterPrices [selectedCharacterNo];
				PlayerPrefs.SetInt ("PlayerCurrency", totalCoins);
				playerCurrencyText.text = "" + totalCoins;
				selectedCharacterImages [currentSelection].SetActive (false);
			}
		}
		// Shown on every confirm, including when the check above stopped the purchase.
		msgText.text = "已装备";
		confirmationPanel.SetActive (false);
		Invoke ("RemoveMsg", 1f);
		// Calling Select again on the now-owned item opens the equip panel, so buying leads
		// straight to equipping.
		if (seletedWeapon.Equals ("bows")) {
			SelectBow (currentSelection);
		} else if (seletedWeapon.Equals ("arrows")) {
			SelectArrow (currentSelection);
		} else if (seletedWeapon.Equals ("characters")) {
			SelectCharacter (currentSelection);
		}
		// Closes the confirmation panel and clears the pending highlight through purchaseStatus.
		UpdateEuippedStatus ();
	}

	public void CancelPurchase()
	{
        audioComponent.ButtonTapSound();
        selectedImages[currentSelection].SetActive(false);
		selectedArrowImages [currentSelection].SetActive (false);
        confirmationPanel.SetActive(false);
		UpdateEuippedStatus ();
		UpdateSelectedBow ();
		UpdatedSelectedArrows ();
	}

	public void SelectArrow (int arrowNo)
	{	
		// Same flow as SelectBow, using the arrow tables and keys.
		if (PlayerPrefs.GetInt ("EuippedArrowNo" + arrowNo) == 0) {
			currentSelection = arrowNo;
			rewardSelection = false;
			if (( PlayerPrefs.GetInt ("arrowPurchaseStatus" + currentSelection) == 0) && (arrowNo > 0)) {
				if (totalCoins >= arrowPrices[arrowNo]) {
					for (int i = 0; i < selectArrowLockImages.Count; i++) {
						if (currentSelection == i) {
							selectedArrowImages [currentSelection].SetActive (true);
							confirmationPanel.SetActive (true);
							selectedArrowNo = currentSelection;
							purchaseStatus = true;
						} else {
							selectedArrowImages [i].SetActive (false);
						}
					}
				} else {
					NotEnoughCoinsActive (true);
				}
			}
			else {
				for(int i = 0; i < selectArrowLockImages.Count; i++) {
					if (currentSelection == i) {
						selectedArrowImages [currentSelection].SetActive (true);
                        EquipPanel.SetActive (true);
						arrowAcceptButton.SetActive (true);
					} else {
						selectedArrowImages [i].SetActive (false);
					}
				}
			}
		} else {
			msgText.text = "已装备";
			Invoke ("RemoveMsg", 1f);
		}
	}

	public void SelectCharacter (int characterNo)
	{
		Debug.LogWarning ("11111111111111111");
		// Same flow as SelectBow, using the character tables and keys.
		if (PlayerPrefs.GetInt ("EuippedCharacterNo" + characterNo) == 0) 
		{
			currentSelection = characterNo;
			if (( PlayerPrefs.GetInt ("characterPurchaseStatus" + currentSelection) == 0) && (characterNo > 0)) {
				if (totalCoins >= characterPrices[characterNo]) {
					for (int i = 0; i < selectCharacterLockImages.Count; i++) {
						if (currentSelection == i) {
							selectedCharacterImages [currentSelection].SetActive (true);
                            confirmationPanel.SetActive (true);
							selectedCharacterNo = currentSelection;
							purchaseStatus = true;
						} else {
							selectedCharacterImages [i].SetActive (false);
						}
					}
				} else {
					Debug.LogWarning ("金币不足");
					NotEnoughCoinsActive (true);
				}
			}
			else {
				Debug.LogWarning ("222222222222222");
				for(int i = 0; i < selectCharacterLockImages.Count; i++) {
					if (currentSelection == i) {
						selectedCharacterImages [currentSelection].SetActive (true);
                        EquipPanel.SetActive (true);
                        characterAcceptButton.SetActive (true);
					} else {
						selectedCharacterImages [i].SetActive (false);
					}
				}
			}
		} else {
			msgText.text = "已装备";
			Invoke ("RemoveMsg", 1f);
		}
	}

    private void RemoveMsg()
    {
        msgText.text = "";
    }


    public void NotEnoughCoinsActive(bool activate)
    {
		// The not-enough-coins prompt belongs to Mainmenu; it is found by type on each call.
		GameObject.FindObjectOfType<Mainmenu> ().VideoBlueBox.SetActive (activate);
    }


    public void acceptCurrentBow()
    {
        // Only owned items can be equipped; otherwise nothing happens.
        if (PlayerPrefs.GetInt("bowPurchaseStatus" + currentSelection) == 1)
        {
            audioComponent.ButtonTapSound();

            selectedBowNo = currentSelection;
            EquipPanel.SetActive(false);
            bowAcceptButton.SetActive(false);
            selectedImages[selectedBowNo].SetActive(true);
            
            msgText.text = "装备弓";
            Invoke("RemoveMsg", 1f);
            // Writes 1 for the chosen index and 0 for all others, keeping exactly one equipped
            // flag among the listed bows.
            for (int i = 0; i < bowPriceText.Count; i++)
            {
                if (selectedBowNo == i)
                {
                    bowPriceText[selectedBowNo].text = "装备";
                    bowPriceText[selectedBowNo].color = Color.white;
                    PlayerPrefs.SetInt("EuippedBowNo" + selectedBowNo, 1);
                }
                else
                {
                    PlayerPrefs.SetInt("EuippedBowNo" + i, 0);
                }
            }
            UpdateEuippedStatus();
            // Swaps the visible bow model to the new choice.
            ActivateBows();
        }
    }


    public void acceptCurrentArrow()
    {
        if (PlayerPrefs.GetInt("arrowPurchaseStatus" + currentSelection) == 1)
        {
            audioComponent.ButtonTapSound();
            
            selectedArrowNo = currentSelection;
            EquipPanel.SetActive(false);
            arrowAcceptButton.SetActive(false);
            selectedArrowImages[selectedArrowNo].SetActive(true);
            
            msgText.text = "装备箭";
            Invoke("RemoveMsg", 1f);
            // Same one-equipped rule for arrows.
            for (int i = 0; i < arrowPriceText.Count; i++){
                if (selectedArrowNo == i){
                    arrowPriceText[selectedArrowNo].text = "装备";
                    arrowPriceText[selectedArrowNo].color = Color.white;
                    PlayerPrefs.SetInt("EuippedArrowNo" + selectedArrowNo, 1);
                    
                } else{
                    PlayerPrefs.SetInt("EuippedArrowNo" + i, 0);
                }
            }
            UpdateEuippedStatus();
            ActivateArrows();
        }
    }


    public void acceptCurrentCharacter()
    {
        if (PlayerPrefs.GetInt("characterPurchaseStatus" + currentSelection) == 1)
        {
            audioComponent.ButtonTapSound();
            
            selectedCharacterNo = currentSelection;
            EquipPanel.SetActive(false);
            characterAcceptButton.SetActive(false);
            selectedCharacterImages[selectedCharacterNo].SetActive(true);
            
            
            msgText.text = "解锁皮肤";
            Invoke("RemoveMsg", 1f);
            // Same one-equipped rule for characters.
            for (int i = 0; i < characterPriceText.Count; i++)
            {
                if (selectedCharacterNo == i)
                {
                    characterPriceText[selectedCharacterNo].text = "装备";
                    characterPriceText[selectedCharacterNo].color = Color.white;
                    PlayerPrefs.SetInt("EuippedCharacterNo" + selectedCharacterNo, 1);
                }
                else
                {
                    PlayerPrefs.SetInt("EuippedCharacterNo" + i, 0);
                }
            }
            UpdateEuippedStatus();
            ActivateCharacters();
        }
    }


    //Button Setups
    public void ShopButton()
    {
        arrowPanelButton.GetComponent<Image>().sprite = unselectedArrowsButton;
        bowPanelButton.GetComponent<Image>().sprite = unselectedBowsButton;
        characterPanelButton.GetComponent<Image>().sprite = selectedCharactersButton;
        audioComponent.ButtonTapSound();
        charactersUpgradePanel.SetActive(true);
        arrowsUpgradePanel.SetActive(false);
        bowsUpgradePanel.SetActive(false);
        weaponSelectPanel.SetActive(true);
        shopPanel.SetActive(true);
        completePanel.SetActive(false);
        gameoverPanel.SetActive(false);
        pausePanel.SetActive(false);
        mainArcher.SetActive(false);
        upgradeArcher.SetActive(true);

		myAdController._AdController.ShowChangeSceneAD ();
    }

    public void BacktoPreviousPanel()
    {
        audioComponent.ButtonTapSound();
        mainArcher.SetActive(true);
        upgradeArcher.SetActive(false);
        
        arrowsUpgradePanel.SetActive(false);
        bowsUpgradePanel.SetActive(false);
        // Clearing the weapon type makes a later PurchaseSelection do nothing until a panel is
        // opened again.
        seletedWeapon = "";
        currentSelection = 0;
        shopPanel.SetActive(false);
        pausePanel.SetActive(true);
        arrowAcceptButton.SetActive(false);
        bowAcceptButton.SetActive(false);
        EquipPanel.SetActive(false);
        GameManager.GetComponent<Mainmenu>().UpdateMM();
        UpdateEuippedStatus();
    }


    public void BowsPanel()
    {
        bowPanelButton.GetComponent<Image>().sprite = selectedBowsButton;
        arrowPanelButton.GetComponent<Image>().sprite = unselectedArrowsButton;
        characterPanelButton.GetComponent<Image>().sprite = unselectedCharactersButton;
        audioComponent.ButtonTapSound();
        bowsUpgradePanel.SetActive(true);
        arrowsUpgradePanel.SetActive(false);
        charactersUpgradePanel.SetActive(false);
        seletedWeapon = "bows";
        // Tab methods set seletedWeapon, which PurchaseSelection and the equip path read.
        bowsButtons[0].SetActive(true);
        characterAcceptButton.SetActive(false);
        arrowAcceptButton.SetActive(false);
        bowAcceptButton.SetActive(false);
        EquipPanel.SetActive(false);
        UpdateEuippedStatus();

    }


    public void ArrowsPanel()
    {
        arrowPanelButton.GetComponent<Image>().sprite = selectedArrowsButton;
        bowPanelButton.GetComponent<Image>().sprite = unselectedBowsButton;
        characterPanelButton.GetComponent<Image>().sprite = unselectedCharactersButton;
        audioComponent.ButtonTapSound();
        arrowsUpgradePanel.SetActive(true);
        bowsUpgradePanel.SetActive(false);
        charactersUpgradePanel.SetActive(false);
        seletedWeapon = "arrows";
        arrowButtons[0].SetActive(true);
        characterAcceptButton.SetActive(false);
        bowAcceptButton.SetActive(false);
        arrowAcceptButton.SetActive(false);
        EquipPanel.SetActive(false);
        UpdateEuippedStatus();
    }

    public void CharactersPanel()
    {
        characterPanelButton.GetComponent<Image>().sprite = selectedCharactersButton;
        bowPanelButton.GetComponent<Image>().sprite = unselectedBowsButton;
        arrowPanelButton.GetComponent<Image>().sprite = unselectedArrowsButton;
        audioComponent.ButtonTapSound();
        charactersUpgradePanel.SetActive(true);
        bowsUpgradePanel.SetActive(false);
        arrowsUpgradePanel.SetActive(false);
        seletedWeapon = "characters";
        characterButtons[0].SetActive(true);

        characterAcceptButton.SetActive(false);
        bowAcceptButton.SetActive(false);
        arrowAcceptButton.SetActive(false);
        EquipPanel.SetActive(false);
        UpdateEuippedStatus();
    }

    //Button Configuration
    public void UpdateEuippedStatus(){
		// Only owned items are touched: equipped ones get the label and highlight, owned but
		// unequipped ones are cleared. Unowned items keep their price text.
		for (int i = 0; i < arrowButtons.Count; i++){
			if ((PlayerPrefs.GetInt ("arrowPurchaseStatus" + i) == 1) && (PlayerPrefs.GetInt ("EuippedArrowNo" + i) == 1)){
				arrowPriceText [i].text = "装备";
				selectedArrowImages [i].SetActive(true);
				arrowPriceText [i].color = Color.white;
			} else if ((PlayerPrefs.GetInt ("arrowPurchaseStatus" + i) == 1) && (PlayerPrefs.GetInt ("EuippedArrowNo" + i) == 0)){
				arrowPriceText [i].text = "";
                selectedArrowImages[i].SetActive(false);
            }
		}
		for (int i = 0; i < bowsButtons.Count; i++){
			if ((PlayerPrefs.GetInt ("bowPurchaseStatus" + i) == 1) && (PlayerPrefs.GetInt ("EuippedBowNo" + i) == 1)){
				bowPriceText [i].text = "装备";
				selectedImages [i].SetActive(true);
				bowPriceText [i].color = Color.white;
			} else if ((PlayerPrefs.GetInt ("bowPurchaseStatus" + i) == 1) && (PlayerPrefs.GetInt ("EuippedBowNo" + i) == 0)){
				bowPriceText [i].text = "";
                selectedImages[i].SetActive(false);
            }
		}
		for (int i = 0; i < characterButtons.Count; i++){
			if ((PlayerPrefs.GetInt ("characterPurchaseStatus" + i) == 1) && (PlayerPrefs.GetInt ("EuippedCharacterNo" + i) == 1)){
				characterPriceText [i].text = "装备";
				selectedCharacterImages [i].SetActive(true);
				characterPriceText [i].color = Color.white;
			} else if ((PlayerPrefs.GetInt ("characterPurchaseStatus" + i) == 1) && (PlayerPrefs.GetInt ("EuippedCharacterNo" + i) == 0)){
				characterPriceText [i].text = "";
				selectedCharacterImages [i].SetActive(false);
			}
		}
		// Clears the highlight left by a pending purchase that was never confirmed.
		if (purchaseStatus) {
			purchaseStatus = false;
			if (seletedWeapon.Equals ("arrows")) {
				selectedArrowImages [currentSelection].SetActive (false);
			} else if (seletedWeapon.Equals ("bows")) {
				selectedImages [currentSelection].SetActive (false);
			} else {
				selectedCharacterImages [currentSelection].SetActive (false);
			}
		}
		confirmationPanel.SetActive (false);
	}


    //when unselecting the currently equipped character
    public void UnEquipWeapon()
    {
        EquipPanel.SetActive(false);
        UpdateEuippedStatus();
    }

    /// <summary>
    /// Shows only the model at selectedBowNo. A number outside the list hides every bow.
    /// </summary>
    public void ActivateBows()
    {
        for (int i = 0; i < playerBows.Count; i++)
        {
            if (selectedBowNo == i)
            {
                playerBows[selectedBowNo].SetActive(true);
            }
            else
            {
                playerBows[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Rebuilds the visible bow from stored flags. If several flags are 1, the highest index wins
    /// selectedBowNo.
    /// </summary>
    public void UpdateSelectedBow()
    {
        for (int i = 0; i < playerBows.Count; i++)
        {
            if (PlayerPrefs.GetInt("EuippedBowNo" + i) == 1)
            {
                playerBows[i].SetActive(true);
                selectedBowNo = i;
            }
            else
            {
                playerBows[i].SetActive(false);
            }
        }
    }

    public void ActivateArrows()
    {
        for (int i = 0; i < playerArrows.Count; i++)
        {
            if (selectedArrowNo == i)
            {
                playerArrows[selectedArrowNo].SetActive(true);
            }
            else
            {
                playerArrows[i].SetActive(false);
            }
        }
    }

    public void UpdatedSelectedArrows()
    {
        for (int i = 0; i < playerArrows.Count; i++)
        {
            if (PlayerPrefs.GetInt("EuippedArrowNo" + i) == 1)
            {
                playerArrows[i].SetActive(true);
                selectedArrowNo = i;
            }
            else
            {
                playerArrows[i].SetActive(false);
            }
        }
    }

    public void ActivateCharacters()
	{
		for (int i = 0; i < characters.Count; i++)
		{
			if (selectedCharacterNo == i)
			{
				characters[selectedCharacterNo].SetActive (true);
			}
			else
			{
				characters[i].SetActive (false);
			}
		}
	}

	public void UpdatedSelectedCharacters(){
		for (int i = 0; i < characters.Count; i++)
		{
			if (PlayerPrefs.GetInt("EuippedCharacterNo" + i) == 1)
			{
				characters [i].SetActive (true);
				selectedCharacterNo = i;
			}
			else
			{
				characters[i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Repeats the starter check after Initializer so item 0 is owned and equipped when nothing
	/// else is bought.
	/// </summary>
	public void ResetUpgrdes(){
		Initializer ();

		for(int i = 1; i < arrowButtons.Count; i++) {
			if (PlayerPrefs.GetInt ("arrowPurchaseStatus" + i) == 1) {
				anyArrowPurchased = true;
				break;
			} else {
				anyArrowPurchased = false;
			}
		}
		for(int i = 1; i < bowsButtons.Count; i++) {
			if (PlayerPrefs.GetInt ("bowPurchaseStatus" + i) == 1) {
				anyBowPurchased = true;
				break;
			} else {
				anyBowPurchased = false;
			}
		}
		for(int i = 1; i < characterButtons.Count; i++) {
			if (PlayerPrefs.GetInt ("characterPurchaseStatus" + i) == 1) {
				anyCharacterPurchased = true;
				break;
			} else {
				anyCharacterPurchased = false;
			}
		}

		if (!anyArrowPurchased) {
			PlayerPrefs.SetInt ("arrowPurchaseStatus" + 0, 1);
			arrowPriceText [0].text = "装备";
			arrowPriceText [0].color = Color.white;
			selectedArrowImages [0].SetActive(true);
			PlayerPrefs.SetInt ("EuippedArrowNo0", 1);
		}
		if (!anyBowPurchased) {
			PlayerPrefs.SetInt ("bowPurchaseStatus" + 0, 1);
			bowPriceText [0].text = "装备";
			bowPriceText [0].color = Color.white;
			selectedImages [0].SetActive(true);
			PlayerPrefs.SetInt ("EuippedBowNo0", 1);
		}
		if (!anyCharacterPurchased) {
			PlayerPrefs.SetInt ("characterPurchaseStatus" + 0, 1);
			characterPriceText [0].text = "装备";
			characterPriceText [0].color = Color.white;
			selectedCharacterImages [0].SetActive(true);
			PlayerPrefs.SetInt ("EuippedCharacterNo0", 1);
		}
    }


    public void GrantStars ()
	{
		// Adds 50 stars, then re-runs Initializer so lock states follow the new total.
		PlayerPrefs.SetInt("PlayerStars" , (PlayerPrefs.GetInt ("PlayerStars") + 50));
		playerStarsText.text = ""+PlayerPrefs.GetInt("PlayerStars");
		Initializer ();
	}


	public void GrantCoins ()
	{
		// Adds 500 coins and refreshes totalCoins, which the purchase checks use.
		PlayerPrefs.SetInt ("PlayerCurrency", (PlayerPrefs.GetInt ("PlayerCurrency") + 500));
		playerCurrencyText.text = ""+PlayerPrefs.GetInt("PlayerCurrency");
		totalCoins = PlayerPrefs.GetInt ("PlayerCurrency");
		Initializer ();
	}


	public void ResetEveryUpgrade ()
	{
		PlayerPrefs.SetInt ("PlayerStars", 0);
		PlayerPrefs.SetInt ("PlayerCurrency", 0);

        // Bows share this loop with arrows, so it relies on both lists having the same length.
        for (int i = 1; i < arrowButtons.Count; i++)
        {
            PlayerPrefs.SetInt("arrowPurchaseStatus" + i, 0);
            PlayerPrefs.SetInt("bowPurchaseStatus" + i, 0);
            PlayerPrefs.SetInt("EuippedBowNo" + i, 0);
            PlayerPrefs.SetInt("EuippedArrowNo" + i, 0);
            }
        for (int i = 1; i < characterButtons.Count; i++)
        {
            PlayerPrefs.SetInt("characterPurchaseStatus" + i, 0);
            PlayerPrefs.SetInt("EuippedCharacterNo" + i, 0);
        }

        // Rebuilds the UI from the cleared flags and gives back the starter items.
        ResetUpgrdes ();
	}

}
