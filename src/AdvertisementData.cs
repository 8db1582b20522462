using System;
using System.Runtime.Serialization;

/// <summary>
/// Saved advertisement counters: how many rewarded videos the player has watched in total.
/// </summary>
[Serializable]
[DataContract]
public class AdvertisementData : BaseData
{
    [DataMember(Name = "1")]
    public int totalRewardedAmount;
}
