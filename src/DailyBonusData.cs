/*
 * Asset holding one daily reward: its display name and sprite, a reward type, and an index whose
 * meaning depends on that type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DailyBonusData", menuName = "DailyBonus")]
public class DailyBonusData : ScriptableObject
{
    [System.Serializable]
    public class RewardObject
    {
        public RewardType _rewardType;
        public int _index;

        public enum RewardType
        {
            Coin,
            Bow,
            Arrows
        }
    }

    public RewardObject rewardObject;

    public string name;
    public Sprite image;
}
