/*
 * Holds a match type, a key, a level and a fail count, serialized under the short data-member
 * names "1" to "4".
 */
using System;
using System.Runtime.Serialization;
using Assets.Scripts.Cutscene;
using UnityEngine;
using Action = System.Action;

[Serializable]
[DataContract]
public class AdditionalMatch3Data
{
    [DataMember(Name = "1")]
    public Match3Engine.Match2Type type;
    [DataMember(Name = "2")]
    public string key;
    [DataMember(Name = "3")]
    public int level;
    [DataMember(Name = "4")]
    public int fails;
}
