/*
 * Keeps an energy meter of whole bars in PlayerPrefs, refilling one bar every timeToRefill seconds
 * and letting the player buy bars with coins or an in-app purchase. ConsumeEnergy spends a bar and
 * starts a countdown coroutine. Each time the countdown reaches zero, GainEnergy adds a bar and
 * either restarts the countdown or stops it at maxBars. The EnergyBar, EnergyTimer and TimerActive
 * keys carry this state between sessions, and Start uses the saved timestamp to credit bars earned
 * while the game was closed. A purchase preview, refreshed every half second, shrinks by one for
 * each bar gained so it never runs past the real count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class EnergyRefiller : MonoBehaviour
{
    public EnergyBarManager energyBar;
    public bool timerActive = false;
    public Text timerText;
    /// <summary>
    /// Seconds per bar. With 90, three empty bars take 270 seconds to refill, whether the game is
    /// running or closed.
    /// </summary>
    public float timeToRefill = 90f;           //Time to refill per energy bar

    /// <summary>
    /// Holds the one running countdown. StartTimer stops it before starting a new one, so two
    /// countdowns never add bars in parallel.
    /// </summary>
    Coroutine routine;
    DateTime timerStartTime;

    public GameObject EnergyRefillPanel;
    public GameObject purchaseButton;
    public GameObject coinShop;
    public EnergyPurchasePreview _purchasePreview;
    public Text notifyText;



    /// <summary>
    /// Serializable so the nested preview settings can be edited in the Inspector as one group.
    /// </summary>
    [Serializable]
    public class EnergyPurchasePreview
    {
        public GameObject PurchasePreviewPanel;

        [Header("Purchase Type")]
        public PurchaseType _purchaseType;
        public GameObject coinsCost;
        public GameObject inappCost;

        [Header("Values")]
        public int barsToRefill;
        public int costOfRefill;
        /// <summary>
        /// Coin price per bar. UpdatePreviewValues multiplies it by barsToRefill, so 3 bars cost
        /// 6000 at the default.
        /// </summary>
        public int costOfOneBar_Coin = 2000;
        public int costOfOneBar_Inapp = 1;
        public EnergyBarManager previewEnergyBar;

        [Header("UI")]
        public Text barsToRefillText;
        public Text costOfRefillText;

        public enum PurchaseType
        {
            Coins, Inapp
        }
    }

    void Start()
    {
        // A missing key reads as 0, so a fresh install starts with the timer flagged inactive.
        timerActive = PlayerPrefs.GetInt("TimerActive") == 1;
        // Offline refills can only be credited from a saved timestamp. Without one, the stored bar
        // count is used as it is.
        if (PlayerPrefs.HasKey("EnergyTimer"))
        {
            CheckRemainingTime();
        }
        // Starts the half-second refresh loop, which runs for the object's lifetime.
        StartCoroutine(UpdatePurchasePreview());
    }

    /// <summary>
    /// Polling keeps the cost, the purchase button and the preview bar in step with changes made
    /// outside the preview buttons, such as timer refills.
    /// </summary>
    IEnumerator UpdatePurchasePreview()
    {
        while(true) {

            yield return new WaitForSeconds(.5f);

            UpdatePreviewValues();
        }
    }
    void UpdatePreviewValues()
    {
        _purchasePreview.barsToRefillText.text = "Energy Bars to refill: +" + _purchasePreview.barsToRefill;

        if (_purchasePreview._purchaseType == EnergyPurchasePreview.PurchaseType.Coins)
        {
            // For example, 3 bars at 2000 gives 6000. Purchase later reads this value to check and
            // charge the player.
            _purchasePreview.costOfRefill = _purchasePreview.barsToRefill * _purchasePreview.costOfOneBar_Coin;
            _purchasePreview.coinsCost.SetActive(true);
            _purchasePreview.inappCost.SetActive(false);
            _purchasePreview.costOfRefillText.text = _purchasePreview.costOfRefill.ToString();
        }
        else if (_purchasePreview._purchaseType == EnergyPurchasePreview.PurchaseType.Inapp)
        {
            _purchasePreview.inappCost.SetActive(true);
            _purchasePreview.coinsCost.SetActive(false);
        }
        
        //Purchase Button
        if(_purchasePreview.barsToRefill > 0)
        {
            purchaseButton.SetActive(true);
        } else
        {
            purchaseButton.SetActive(false);
        }

        //Preview bar
        _purchasePreview.previewEnergyBar.UpdateBarState(PlayerPrefs.GetInt("EnergyBar") + _purchasePreview.barsToRefill);
    }
    /// <summary>
    /// The UI passes an integer: 1 selects coins and 2 selects in-app. Any other value keeps the
    /// previous type but still opens the panel.
    /// </summary>
    public void ShowPreview(int purchaseType)
    {
        //Coins
        if (purchaseType == 1)
        {
            _purchasePreview._purchaseType = EnergyPurchasePreview.PurchaseType.Coins;
        }
        else if (purchaseType == 2)
        {
            _purchasePreview._purchaseType = EnergyPurchasePreview.PurchaseType.Inapp;
        }

        //Render
        _purchasePreview.PurchasePreviewPanel.SetActive(true);
    }
    public void Notify(string notification, float life)
    {
        // Cancelling first stops an earlier message's pending clear from wiping this new text
        // before its own life ends.
        CancelInvoke("VanishNotify");
        notifyText.text = notification;
        Invoke("VanishNotify", life);
    }
    void VanishNotify()
    {
        notifyText.text = string.Empty;
    }
    public void Purchase()
    {
        if (_purchasePreview._purchaseType == EnergyPurchasePreview.PurchaseType.Coins)
        {
            if (PlayerPrefs.GetInt("PlayerCurrency") < _purchasePreview.costOfRefill)
            {
                Notify("Not Enough Coins", 3f);
                return;
            }

            // The cost is captured before buying because each bar bought calls SubtractPreviewBar,
            // which recalculates costOfRefill. After 3 bars that value would already be 0 instead
            // of 6000.
            int costOfRefill = _purchasePreview.costOfRefill;
            PurchaseEnergyAmount(_purchasePreview.barsToRefill);
            PlayerPrefs.SetInt("PlayerCurrency", PlayerPrefs.GetInt("PlayerCurrency") - costOfRefill);
        }
        else if (_purchasePreview._purchaseType == EnergyPurchasePreview.PurchaseType.Inapp)
        {
            //Inapp
            InAppPurchaseScript.Instance.BuyProduct(_purchasePreview.barsToRefill);
        }
    }
    public void HidePreview()
    {
        _purchasePreview.PurchasePreviewPanel.SetActive(false);
    }
    public void AddPreviewBar()
    {
        // The preview bar's barsAmount is the current count plus the selected bars, so it can rise
        // only until the meter would be full.
        if (_purchasePreview.previewEnergyBar.barsAmount >= energyBar.maxBars)  //If preview max, then return
            return;

        _purchasePreview.barsToRefill++;                                        //Else increase preview amount
        _purchasePreview.previewEnergyBar.barsAmount++;

        UpdatePreviewValues();
    }
    public void SubtractPreviewBar()
    {
        int currentEnergyBars = PlayerPrefs.GetInt("EnergyBar");                //Get current bar amount

        // The floor is the stored bar count: the preview can never offer fewer bars than the
        // player already has.
        if (_purchasePreview.previewEnergyBar.barsAmount <= currentEnergyBars)   //If preview min and =  current, return
            return;

        _purchasePreview.barsToRefill--;                                        //Else decrease preview amount
        _purchasePreview.previewEnergyBar.barsAmount--;

        UpdatePreviewValues();
    }

    void CheckRemainingTime()
    {
        // The timestamp was stored by SetTimePref as whole seconds since 1970 UTC.
        long timestamp = PlayerPrefs.GetInt("EnergyTimer");

        long unixTimestampCurrent = DateTimeToUnixTime(DateTime.Now);

        int barsNeedToFill = energyBar.maxBars - PlayerPrefs.GetInt("EnergyBar"); //Get maxBars - remaining bars that empty

        long timePassed = unixTimestampCurrent - timestamp;               //Time passed since timer was on

        if (barsNeedToFill > 0)
        {
            // Worked example with 90 seconds per bar and 200 seconds elapsed: 200 / 90 truncates
            // to 2 bars, which is then capped at the number of empty bars.
            int barsRefilled = (int)(timePassed / timeToRefill);         //Bars that need to be refilled

            if (barsRefilled > 0)
            {
                if (barsRefilled > barsNeedToFill)
                {
                    barsRefilled = barsNeedToFill;                      //Max Bars refill limit
                }
                GainEnergyAmount(barsRefilled);

                // Continuing the example, 200 - 2*90 leaves 20 seconds already spent on the next
                // bar, so the countdown resumes at 70.
                int remainingSeconds = (int)(timePassed - (barsRefilled * timeToRefill));     //Seconds remaining to refill 1 more bar(without MaxBars check)
                float timerTime = timeToRefill - remainingSeconds;
                // GainEnergy stamped now; the seconds already spent on the next bar are kept.
                PlayerPrefs.SetInt("EnergyTimer", (int)(unixTimestampCurrent - remainingSeconds));
                
                //Coroutine to refill additional bar
                StartTimer(timerTime);
            }
            else
            {
                // No whole bar has elapsed yet, so the countdown resumes with the time left. For
                // example, 30 seconds passed out of 90 gives 60.
                StartTimer(timeToRefill - timePassed);
            }
        }
        else
        {
            // The meter is already full, so no timer should run.
            timerActive = false;
            PlayerPrefs.SetInt("TimerActive", 0);
        }
    }
    void Update()
    {
        // Pressing T spends a bar. Pressing O deletes the saved bar count and timestamp.
        if(Input.GetKeyDown(KeyCode.T))
        {
            ConsumeEnergy();
        }
        if(Input.GetKeyDown(KeyCode.O))
        {
            PlayerPrefs.DeleteKey("EnergyBar");
            PlayerPrefs.DeleteKey("EnergyTimer");
        }
    }

    public void ConsumeEnergy()
    {
        // The timestamp is set only when leaving a full meter, so the refill clock counts from the
        // first bar spent.
        if (PlayerPrefs.GetInt("EnergyBar") == energyBar.maxBars)
        {
            SetTimePref();                              //Set timepref at maxBar only
            print("Time Pref Set");
        }
        PlayerPrefs.SetInt("EnergyBar", PlayerPrefs.GetInt("EnergyBar") - 1);
        energyBar.UpdateBarState();
        // If a countdown is already running it is kept, so spending more bars does not reset the
        // time left on the current one.
        if (!timerActive)
        {
            StartTimer(timeToRefill);
        }
    }
    public void GainEnergyAmount(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            GainEnergy();
        }
    }
    public void PurchaseEnergyAmount(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            PurchaseEnergy();
        }
    }
    /// <summary>
    /// Adds one bought bar. Unlike GainEnergy, it never restarts the countdown or restamps the
    /// time, so a running refill keeps its progress.
    /// </summary>
    public void PurchaseEnergy()
    {
        if (PlayerPrefs.GetInt("EnergyBar") == energyBar.maxBars) //Fullbars, return
        {
            if (routine != null) //If timer active, Stop time, since no need to refill
            {
                StopCoroutine(routine);
            }
            EnergyPanelActivate(false);
            _purchasePreview.PurchasePreviewPanel.SetActive(false);
            purchaseButton.SetActive(false);
            return;
        }
        PlayerPrefs.SetInt("EnergyBar", PlayerPrefs.GetInt("EnergyBar") + 1);   //Else +1
        // The preview count shrinks by one for each real bar gained, so current plus preview never
        // exceeds maxBars.
        SubtractPreviewBar();                                                   //After purchase, subtract from actual, so preview doesnt exceed
        energyBar.UpdateBarState();

        if (PlayerPrefs.GetInt("EnergyBar") == energyBar.maxBars)       //After purchase, if full stop
        {
            purchaseButton.SetActive(false);
            EnergyRefillPanel.SetActive(false);
            HidePreview();

            timerActive = false;
            if (routine != null)
            {
                StopCoroutine(routine);
            }
            timerText.text = string.Empty;

        }

    }
    /// <summary>
    /// Called by the countdown and by the offline catch-up in CheckRemainingTime. It adds one bar
    /// and manages the timer.
    /// </summary>
    public void GainEnergy()
    {
        if (PlayerPrefs.GetInt("EnergyBar") == energyBar.maxBars)
        {
            if (routine != null)            //is Timer active, stop if bar full
            {
                StopCoroutine(routine);
            }
            EnergyPanelActivate(false);
            _purchasePreview.PurchasePreviewPanel.SetActive(false);

            timerActive = false;
            PlayerPrefs.SetInt("TimerActive", 0);
            return;
        }
        PlayerPrefs.SetInt("EnergyBar", PlayerPrefs.GetInt("EnergyBar") + 1);   //else +1
        SubtractPreviewBar();                                                   //After purchase, subtract from actual, so preview doesnt exceed
        energyBar.UpdateBarState();

        if (PlayerPrefs.GetInt("EnergyBar") < energyBar.maxBars)        //is after +1, still below full
        {
            // The countdown restarts at full length and the time is restamped, so the next offline
            // check measures from this refill.
            StartTimer(timeToRefill);                                   //So refill rest
            SetTimePref();
        }
        else   //is after full
        {
            if (routine != null)            //If timer active, Stop
            {
                StopCoroutine(routine);
            }
            EnergyPanelActivate(false);
            _purchasePreview.PurchasePreviewPanel.SetActive(false);


            timerActive = false;
            PlayerPrefs.SetInt("TimerActive", 0);
            timerText.text = string.Empty;
        }

    }
    public void EnergyPanelActivate(bool show)
    {
        // The refill panel cannot be opened when the meter is full. Hiding it always works, and
        // the coin shop is closed either way.
        if (show && PlayerPrefs.GetInt("EnergyBar") == energyBar.maxBars)
            return;

        EnergyRefillPanel.SetActive(show);
        coinShop.SetActive(false);
    }

    /// <summary>
    /// The time is truncated to whole seconds, so 70.6 becomes 70. The previous countdown is
    /// stopped before the new one starts.
    /// </summary>
    public void StartTimer(float timeRemaining)
    {
        timerActive = true;
        print("HEREEE");
        PlayerPrefs.SetInt("TimerActive", 1);
        if (routine != null)
        {
            StopCoroutine(routine);
        }
        routine = StartCoroutine(TimerCoroutine((int)timeRemaining));
        print("TimeRemaining: " + timeRemaining);
    }
    /// <summary>
    /// Ticks once per second. At zero it calls GainEnergy, which either starts a new countdown
    /// (stopping this one through routine) or stops the countdown at full.
    /// </summary>
    IEnumerator TimerCoroutine(int secondsLeft)
    {
        while (true)
        {
            yield return new WaitForSeconds(1);

            secondsLeft--;

            SetTimerText(secondsLeft);

            if (secondsLeft <= 0)
            {
                GainEnergy();
            }
        }
    }
    void SetTimePref()
    {
        timerStartTime = DateTime.Now;                                                                                                    //Time current time when 1 consume done
        PlayerPrefs.SetInt("EnergyTimer", DateTimeToUnixTime(timerStartTime));
        print("TimePref: " + PlayerPrefs.GetInt("EnergyTimer"));
    }
    void SetTimerText(int secondsLeft)
    {
        TimeSpan time = TimeSpan.FromSeconds(secondsLeft);
        // For example, 75 seconds shows as 00:01:15. The text is cleared when the meter is full.
        timerText.text = "Next Energy: " + string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
        if (PlayerPrefs.GetInt("EnergyBar") == energyBar.maxBars)
        {
            timerText.text = string.Empty;
        }
    }

    int DateTimeToUnixTime(DateTime dateTime)
    {
        // Gives the whole seconds between the current UTC clock and 1970-01-01, truncated to int.
        // This is the format stored under EnergyTimer.
        return (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;
    }
    public DateTime UnixTimeToDateTime(long unixtime)
    {
        // Builds the epoch as UTC, so the result is a UTC time that must be converted before it is
        // shown as local time.
        System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        dtDateTime = dtDateTime.AddSeconds(unixtime);
        return dtDateTime;
    }
}
