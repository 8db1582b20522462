/*
 * Attribute carrying a member's serialized name, an optional type to write it as, options that
 * default to Optional, and an optional type to read it as.
 */
using System;

public class ExtendedDataMemberAttribute : Attribute
{
    public readonly string name;
    public readonly Type type;
    public readonly Type overrideDeserializeType;
    public readonly DataMemberSerializationOptions options;

    public ExtendedDataMemberAttribute(string pName, Type pType = null, DataMemberSerializationOptions pOptions = DataMemberSerializationOptions.Optional, Type pOverrideDeserializeType = null)
    {
        name = pName;
        type = pType;
        options = pOptions;
        overrideDeserializeType = pOverrideDeserializeType;
    }
}
