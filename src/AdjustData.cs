using System;
using System.Runtime.Serialization;

/// <summary>
/// Saved attribution part. The game keeps nothing in it yet, so it travels as an empty object and
/// keeps the save's member numbering.
/// </summary>
[Serializable]
[DataContract]
public class AdjustData : BaseData
{
}
