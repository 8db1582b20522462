using System;
using System.Runtime.Serialization;

/// <summary>
/// Analytics values that must survive a restart: the deposits made during the current blast level.
/// </summary>
[Serializable]
[DataContract]
public class AnalyticsData : BaseData
{
    [DataMember(Name = "1")]
    public float CurrentBlastLevelDepositsGross;

    [DataMember(Name = "2")]
    public int CurrentBlastLevelDepositsCount;
}
