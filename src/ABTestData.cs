/// <summary>
/// Serializable A/B test record of group id, level and variant, keyed by numeric contract names.
/// </summary>
[System.Serializable]
[System.Runtime.Serialization.DataContract]
public class ABTestData
{
    [System.Runtime.Serialization.DataMember(Name="1")]
    public string groupId;
    [System.Runtime.Serialization.DataMember(Name="2")]
    public int level;
    [System.Runtime.Serialization.DataMember(Name="3")]
    public int variant;
}
