using System;

/// <summary>
/// How an ExtendedDataMember is written and read: NonSerialized never written, Optional left out
/// when default, Required must be present when read.
/// </summary>
[Flags]
public enum DataMemberSerializationOptions
{
    None = 0,
    NonSerialized = 1,
    Optional = 2,
    Required = 4,
}
