/*
 * Serializes one member whose stored type may differ from its JSON type. Values are converted with
 * Convert.ChangeType before being written or tested for emptiness, and the type used for reading
 * can differ from both. With the Optional flag, zero, false and null or empty strings are left out
 * of the output, while NonSerialized always leaves the member out.
 */
using System;
using GameDevWare.Serialization;

public class ExtendedDataMemberSerializer<T> : DataMemberSerializer<T>
{
    private DataMemberSerializationOptions _options;
    private Type _propertyType;
    private TypeCode _typeCode;

    public ExtendedDataMemberSerializer(Func<T, object> getter, Action<T, object> setter, Type propertyType, Type serializeType, Type deserializeType, DataMemberSerializationOptions options) : base(getter, setter, serializeType)
    {
        _propertyType = propertyType;
        _options = options;

        // The type code comes from the JSON type. The getter result is converted to that type
        // before the casts below.
        _typeCode = Type.GetTypeCode(serializeType);
        // Replaces the base value, which was set to serializeType, so reading can use a different
        // type from writing.
        _deserializeType = deserializeType;
    }

    public override bool IgnoreSerialization(T obj)
    {
        // NonSerialized is checked first, so it wins over Optional.
        if ((_options & DataMemberSerializationOptions.NonSerialized) != DataMemberSerializationOptions.None)
            return true;
        if ((_options & DataMemberSerializationOptions.Optional) != DataMemberSerializationOptions.None)
        {
            switch (_typeCode)
            {
                case TypeCode.Int32:
                    // Example: a long property holding 0 with JSON type int converts to int 0 and
                    // is skipped. A long of 3000000000 makes ChangeType throw OverflowException.
                    return (int)GetJsonValue(obj) == 0;
                case TypeCode.Int64:
                    return (long)GetJsonValue(obj) == 0;
                case TypeCode.Boolean:
                    return (bool)GetJsonValue(obj) == false;
                case TypeCode.Single:
                    return (float)GetJsonValue(obj) == 0;
                case TypeCode.String:
                    return string.IsNullOrEmpty((string)GetJsonValue(obj));
                default:
                    // Other type codes, such as Double, are tested on the raw getter value. A
                    // boxed number is never null, so such members are always written.
                    return _getter(obj) == null;
            }
        }

        return false;
    }

    private object GetJsonValue(T obj)
    {
        var value = _getter(obj);
        return _propertyType != _serializeType ? Convert.ChangeType(value, _serializeType) : value;
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        if (_propertyType != _serializeType)
        {
            writer.WriteValue(GetJsonValue(obj), _serializeType);
        }
        else
        {
            base.WriteValue(obj, writer);
        }
    }
}
