using UnityEngine;

/// <summary>
/// Keeps a 10-day streak in "DailyBonus" (1..10) and the last claim time in "LastReward".
/// </summary>
public class DailyBonusManager : MonoBehaviour
{
    public GameObject dailyBonusPanel;
    public DailyBonusItem[] dailyBonusItems;
    public DailyBonusItem selectedBonus;
    int streakDay;

    private void Start()
    {
        if (!PlayerPrefs.HasKey("DailyBonus"))
        {
            PlayerPrefs.SetInt("DailyBonus", 1);
        }

        // Counts calendar days since the last claim. 0 means already claimed today; 1 advances the
        // streak, wrapping 10 to 1; more than 1 restarts at day 1. With no saved claim, LastReward
        // reads 0, the 1970 epoch, so the streak restarts. The day is saved only when it is claimed.
        int daysPassed = CheckDayPassed();

        print("两次签到的间隔时间: " + daysPassed);

        if (daysPassed < 1)
        {
            return; //今天已经签到
        }

        else if (daysPassed == 1)
        {
            int index = PlayerPrefs.GetInt("DailyBonus") + 1;
            if (index > 10)
                index = 1;

            streakDay = index;
        }
        else if (daysPassed > 1)
        {
            streakDay = 1;
        }

        // The streak day is 1-based and the item array 0-based. Items before it show as awarded.
        RewardDailyBonus(streakDay - 1);
    }

    private void Update()
    {
#if UNITY_EDITOR
        // A developer's key: D wipes all saved prefs, in the editor only.
        if (Input.GetKeyDown(KeyCode.D))
        {
            PlayerPrefs.DeleteAll();
        }
#endif
    }


    int CheckDayPassed()
    {
        long lastReward = PlayerPrefs.GetInt("LastReward");
        System.DateTime lastRewardDate = UnixTimeToDateTime(lastReward);
        return (System.DateTime.Now.Date - lastRewardDate.ToLocalTime().Date).Days;

    }

    void RewardDailyBonus(int index)
    {
        dailyBonusPanel.SetActive(true);

        for (int i = 0; i < dailyBonusItems.Length; i++)
        {
            if (i < index)
            {
                dailyBonusItems[i].state = DailyBonusItem.State.Awarded;
                dailyBonusItems[i].StateUpdate();
            }
            else if (i == index)
            {
                dailyBonusItems[i].state = DailyBonusItem.State.Selected;
                dailyBonusItems[i].StateUpdate();
                selectedBonus = dailyBonusItems[i];
            }
            else
            {
                dailyBonusItems[i].state = DailyBonusItem.State.Unselected;
                dailyBonusItems[i].StateUpdate();
            }
        }
    }

    public void Claim()
    {
        selectedBonus.Claim();
        PlayerPrefs.SetInt("DailyBonus", streakDay);
        // Stored in an int as whole seconds since 1970 UTC.
        int rewardDate = DateTimeToUnixTime(System.DateTime.Now);
        PlayerPrefs.SetInt("LastReward", rewardDate);
        print("Reward Date: " + rewardDate);
        PlayerPrefs.SetInt("Daily200", 2);

    }

    int DateTimeToUnixTime(System.DateTime dateTime)
    {
        return (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;
    }

    public System.DateTime UnixTimeToDateTime(long unixtime)
    {
        System.DateTime dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        dtDateTime = dtDateTime.AddSeconds(unixtime);
        return dtDateTime;
    }
}
