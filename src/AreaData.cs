using System;
using System.Runtime.Serialization;

/// <summary>
/// Save slot "6" of SaveUserData. No code reads or writes into it, so it has no fields; it
/// keeps the slot's place in the save format.
/// </summary>
[Serializable]
[DataContract]
public class AreaData : BaseData
{
}
