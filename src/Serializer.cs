/*
 * Per-member JSON serializers. DataMemberSerializer holds a getter, a setter and a type. It writes
 * the member name and then its value unless IgnoreSerialization asks to skip it, and it reads by
 * fetching a serializer for the type from the reader's context. The typed subclasses write with
 * the matching writer call and skip default values (0, false, or a null or empty string), while
 * the object variant skips only null.
 */
using System;
using GameDevWare.Serialization;
using UnityEngine;

#region Types of serializers

public class IntDataMemberSerializer<T>:DataMemberSerializer<T>
{
    public IntDataMemberSerializer(Func<T, object> getter, Action<T, object> setter) : base(getter, setter, typeof(int))
    {
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        // The getter must return a boxed int. A boxed long or any other type makes the unboxing
        // cast throw InvalidCastException, and the same applies to the long, bool and float
        // variants below.
        writer.WriteNumber((int)_getter(obj));
    }

    public override bool IgnoreSerialization(T obj)
    {
        return (int)this._getter(obj) == 0;
    }
}

public class LongDataMemberSerializer<T> : DataMemberSerializer<T>
{
    public LongDataMemberSerializer(Func<T, object> getter, Action<T, object> setter) : base(getter, setter, typeof(long))
    {
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        writer.WriteNumber((long)_getter(obj));
    }

    public override bool IgnoreSerialization(T obj)
    {
        return (long)this._getter(obj) == 0;
    }
}

public class BoolDataMemberSerializer<T> : DataMemberSerializer<T>
{
    public BoolDataMemberSerializer(Func<T, object> getter, Action<T, object> setter) : base(getter, setter, typeof(bool))
    {
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        writer.WriteBoolean((bool)_getter(obj));
    }

    public override bool IgnoreSerialization(T obj)
    {
        return !(bool)_getter(obj);
    }
}

public class FloatDataMemberSerializer<T> : DataMemberSerializer<T>
{
    public FloatDataMemberSerializer(Func<T, object> getter, Action<T, object> setter) : base(getter, setter, typeof(float))
    {
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        writer.WriteNumber((float)_getter(obj));
    }

    public override bool IgnoreSerialization(T obj)
    {
        return (float)_getter(obj) == 0;
    }
}

public class StringDataMemberSerializer<T> : DataMemberSerializer<T>
{
    public StringDataMemberSerializer(Func<T, object> getter, Action<T, object> setter) : base(getter, setter, typeof(string))
    {
    }

    protected override void WriteValue(T obj, IJsonWriter writer)
    {
        writer.WriteString((string)_getter(obj));
    }

    public override bool IgnoreSerialization(T obj)
    {
        return string.IsNullOrEmpty((string)_getter(obj));
    }
}

public class ObjectDataMemberSerializer<T> : DataMemberSerializer<T> where T : class
{
    public ObjectDataMemberSerializer(Func<T, object> getter, Action<T, object> setter, Type type) : base(getter, setter, type)
    {
    }

    public override bool IgnoreSerialization(T obj)
    {
        return _getter(obj) == null;
    }
}

#endregion

public class DataMemberSerializer<T>
{
    protected Func<T, object> _getter;
    protected Action<T, object> _setter;
    protected Type _serializeType;
    protected Type _deserializeType;

    /// <summary>
    /// Both the serialize and the deserialize type start as the given type.
    /// ExtendedDataMemberSerializer later overrides the deserialize type.
    /// </summary>
    public DataMemberSerializer(Func<T, object> getter, Action<T, object> setter, Type type)
    {
        _getter = getter;
        _setter = setter;
        _serializeType = type;
        _deserializeType = type;
    }

    public void Deserialize(T obj, IJsonReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        Type deserializationType = _deserializeType;
        // A declared type of object means the member is read as the type reported by the reader's
        // current value.
        if (deserializationType == typeof(object))
        {
            deserializationType = reader.Value.Type;
        }

        object value = null;
		// A JSON null skips the type serializer and passes null straight to the setter.
		if (reader.Token != JsonToken.Null)
        {
            var serializer = reader.Context.GetSerializerForType(deserializationType);
            value = serializer.Deserialize(reader);
        }
        _setter(obj, value);
    }

    public void Serialize(T obj, string memberName, IJsonWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // A skipped member writes nothing, not even its name, so it is absent from the output
        // object.
        if (IgnoreSerialization(obj))
            return;

        writer.WriteMember(memberName);
        WriteValue(obj, writer);
    }

    protected virtual void WriteValue(T obj, IJsonWriter writer)
    {
        var value = _getter(obj);
        // Passes _deserializeType, which equals _serializeType unless a subclass has replaced it.
        writer.WriteValue(value, _deserializeType);
    }

    public virtual bool IgnoreSerialization(T obj)
    {
        // The base never skips. Subclasses override this to drop default values.
        return false;
    }
}
