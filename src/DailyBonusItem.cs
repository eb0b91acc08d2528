/*
 * Shows one daily reward from its data asset. StateUpdate restyles it by its state: tinted when
 * awarded or unselected, white and scaled to 1.2 when selected, with the awarded marker shown only
 * when awarded. Claim writes the reward to PlayerPrefs and then marks the item awarded.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusItem : MonoBehaviour
{
    public State state;
    public DailyBonusData data;
    public Text title;
    public Image image;
    public GameObject fade;
    public GameObject awarded;
    public GameObject selected;

    public Color disableColor;

    void Start()
    {
        title.text = data.name;
        image.sprite = data.image;
    }

    public void StateUpdate()
    {
        if (state == State.Awarded)
        {
            GetComponent<Image>().color = disableColor;
            awarded.SetActive(true);
            transform.localScale = new Vector3(1, 1, 1);
        }
        else if (state == State.Selected)
        {
            GetComponent<Image>().color = Color.white;
            awarded.SetActive(false);
            transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }
        else if (state == State.Unselected)
        {
            GetComponent<Image>().color = disableColor;
            awarded.SetActive(false);
            transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public void Claim()
    {


        if (data.rewardObject._rewardType == DailyBonusData.RewardObject.RewardType.Coin)
        {
            // For coins, _index is the amount added to the saved currency.
            PlayerPrefs.SetInt("PlayerCurrency", PlayerPrefs.GetInt("PlayerCurrency") + data.rewardObject._index);
        }
        else if (data.rewardObject._rewardType == DailyBonusData.RewardObject.RewardType.Arrows)
        {
            // For arrows and bows, _index is appended to the key, and the value 1 marks that item
            // as owned.
            PlayerPrefs.SetInt("EuippedArrowNo" + data.rewardObject._index, 1);
        }
        else if (data.rewardObject._rewardType == DailyBonusData.RewardObject.RewardType.Bow)
        {
            PlayerPrefs.SetInt("EuippedBowNo" + data.rewardObject._index, 1);
        }

        state = State.Awarded;
        StateUpdate();
    }

    public enum State
    {
        Awarded,
        Selected,
        Unselected
    }
}
