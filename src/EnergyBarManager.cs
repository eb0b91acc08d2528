/*
 * Shows an energy level on a row of bar images: every image is first set to emptyColor, then the
 * first N are set to fullColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyBarManager : MonoBehaviour
{
    public int barsAmount;
    public Color fullColor;
    public Color emptyColor;
    public Image[] barPoints;

    public int maxBars = 7;

	void Start () {
        UpdateBarState();
	}

    public void UpdateBarState()
    {
        ResetBarState();
        SetBarState();
    }

    /// <summary>
    /// Shows the given amount without saving it.
    /// </summary>
    public void UpdateBarState(int amount)
    {
        ResetBarState();
        SetBarState(amount);
    }

    private void ResetBarState()
    {
        foreach (var item in barPoints)
        {
            item.color = emptyColor;
        }
    }

    /// <summary>
    /// With no saved value the bar starts full at maxBars; barPoints needs at least as many images
    /// as the amount shown.
    /// </summary>
    private void SetBarState()
    {
        if (!PlayerPrefs.HasKey("EnergyBar")) {
            PlayerPrefs.SetInt("EnergyBar", maxBars);
        }
        barsAmount = PlayerPrefs.GetInt("EnergyBar");
        for (int i = 0; i < barsAmount; i++)
        {            
            barPoints[i].color = fullColor;
        }
    }

    private void SetBarState(int amount)
    {
        // Amounts over maxBars show a full bar.
        if (amount > maxBars) {
            amount = maxBars;
        }
        barsAmount = amount;
        for (int i = 0; i < barsAmount; i++)
        {            
            barPoints[i].color = fullColor;
        }
    }
}
