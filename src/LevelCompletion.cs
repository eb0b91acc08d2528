using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level-complete panel and its stars: 1 for clearing, 1 more when the player kept enough
/// health, 1 more when at least half of the arrows fired hit.
/// </summary>
public class LevelCompletion : MonoBehaviour
{
    public static bool isLevelCompleted;
    public static int originalStoredArrows;
    public static int totalArrowsFired;
    public static int totalArrowsHit;

    public GameObject levelCompletePanel;
    public Text starsText;
    public Button rewardButton;

    int earnedStars;

    void Start()
    {
        isLevelCompleted = false;
        totalArrowsFired = 0;
        totalArrowsHit = 0;
    }

    // Completed until the level is left.
    void OnDestroy()
    {
        isLevelCompleted = false;
    }

    public void ActivateLevelCompletePanel()
    {
        isLevelCompleted = true;
        CustomControls player = FindObjectOfType<CustomControls>();
        player.Victory();

        earnedStars = 1;
        if (player.PlayerHealthStatus())
        {
            earnedStars++;
        }
        if (totalArrowsFired > 0 && totalArrowsHit * 2 >= totalArrowsFired)
        {
            earnedStars++;
        }
        AwardStars();

        rewardButton.interactable = true;
        levelCompletePanel.SetActive(true);
    }

    // The rewarded video on the panel gives the same stars once more.
    public void SetReward()
    {
        AwardStars();
        rewardButton.interactable = false;
    }

    void AwardStars()
    {
        PlayerPrefs.SetInt("PlayerStars", PlayerPrefs.GetInt("PlayerStars") + earnedStars);
        starsText.text = "" + earnedStars;
    }
}
