/*
 * The constructor reflects over T once and builds the list of name and member-serializer pairs,
 * plus the Required names, that both reads and writes share. Deserialize walks the object's
 * members, passes each known one to its member serializer and records its name. It checks the
 * Required names only after the closing brace.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using GameDevWare.Serialization;

/// <summary>
/// Writes T as an object of its [ExtendedDataMember] fields and properties, each under its short
/// name and in its written type (an enum as an int, for example), and reads it back. A Required
/// member missing from the data fails the read; unknown members are skipped.
/// </summary>
public class ExtendedSaveItemSerializer<T> : TypeSerializer where T : class
{
    private readonly List<KeyValuePair<string, ExtendedDataMemberSerializer<T>>> _members = new List<KeyValuePair<string, ExtendedDataMemberSerializer<T>>>();
    private readonly List<string> _required = new List<string>();

    public ExtendedSaveItemSerializer()
    {
        // NonPublic lets private members with the attribute be included; static members are not
        // looked at.
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var member in typeof(T).GetMembers(flags))
        {
            var attr = (ExtendedDataMemberAttribute) Attribute.GetCustomAttribute(member, typeof(ExtendedDataMemberAttribute));
            var field = member as FieldInfo;
            var property = member as PropertyInfo;
            // Members without the attribute, and any that are neither field nor property, are
            // skipped.
            if (attr == null || (field == null && property == null))
                continue;

            Type memberType = field != null ? field.FieldType : property.PropertyType;
            Func<T, object> getter = field != null ? (Func<T, object>) field.GetValue : property.GetValue;
            Action<T, object> setter = (obj, value) =>
            {
                // A value not already of the member's type is converted first, e.g. the number 2
                // read for an enum field becomes that enum's value 2.
                value = ToMemberType(value, memberType);
                if (field != null) field.SetValue(obj, value);
                else property.SetValue(obj, value);
            };
            // The written type defaults to the member's own type; reading uses
            // overrideDeserializeType when set, otherwise the written type.
            Type serializeType = attr.type ?? memberType;
            _members.Add(new KeyValuePair<string, ExtendedDataMemberSerializer<T>>(attr.name,
                new ExtendedDataMemberSerializer<T>(getter, setter, memberType, serializeType, attr.overrideDeserializeType ?? serializeType, attr.options)));
            if ((attr.options & DataMemberSerializationOptions.Required) != DataMemberSerializationOptions.None)
                _required.Add(attr.name);
        }
    }

    private static object ToMemberType(object value, Type memberType)
    {
        if (value == null || memberType.IsInstanceOfType(value))
            return value;
        // Enums need Enum.ToObject, since Convert.ChangeType cannot make an enum from a number.
        if (memberType.IsEnum)
            return Enum.ToObject(memberType, value);
        return Convert.ChangeType(value, memberType);
    }

    public override object Deserialize(IJsonReader reader)
    {
        // The reader must stand on the opening brace; on success it ends past the closing one.
        if (reader.Token != JsonToken.BeginObject)
            throw new SerializationException("Expected an object for " + typeof(T).Name + ", found " + reader.Token + ".");
        reader.NextToken();

        var obj = (T) Activator.CreateInstance(typeof(T), true);
        var found = new HashSet<string>();
        while (reader.Token == JsonToken.Member)
        {
            string name = reader.Value.AsString;
            reader.NextToken();
            // A name not in the list yields the default pair, whose Value is null.
            var member = _members.Find(m => m.Key == name);
            if (member.Value == null || reader.Token == JsonToken.Null)
            {
                // Skips the value: an unknown member, or a null that leaves the default.
                reader.Context.GetSerializerForType(typeof(object)).Deserialize(reader);
                continue;
            }
            member.Value.Deserialize(obj, reader);
            // Only members actually read count as found, so a Required member sent as null still
            // fails the check below.
            found.Add(name);
        }
        if (reader.Token != JsonToken.EndOfObject)
            throw new SerializationException("Expected the end of " + typeof(T).Name + ", found " + reader.Token + ".");
        reader.NextToken();

        foreach (var name in _required)
        {
            if (!found.Contains(name))
                throw new SerializationException("Required member '" + name + "' of " + typeof(T).Name + " is missing.");
        }
        return obj;
    }

    public override void Serialize(IJsonWriter writer, object value)
    {
        var obj = (T) value;
        // Every listed member goes to its own serializer, in constructor order, under its short
        // name.
        writer.WriteObjectBegin(_members.Count);
        foreach (var member in _members)
        {
            member.Value.Serialize(obj, member.Key, writer);
        }
        writer.WriteObjectEnd();
    }
}
