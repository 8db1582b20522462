/*
 * Holds designer-authored advertisement rewards, each with a reward type, an amount and a weight,
 * stored as an asset that can be created from the editor menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AdvertisementRewardSettings", menuName = "Settings/Advertisement reward settings")]
public class AdvertisementRewardSettings : ScriptableObject
{
    [System.Serializable]
    public struct AdvertisementReward : IWeightObject
    {
        public RewardType rewardType;
        public int amount;
        /// <summary>
        /// Kept private so the serialized value is only read through Weight, which is the member
        /// the IWeightObject interface exposes.
        /// </summary>
        [SerializeField] private float weight;

        public float Weight
        {
            get { return weight; }
            set {  }
        }
    }

    public List<AdvertisementReward> advertisementSettings = new List<AdvertisementReward>();
}
