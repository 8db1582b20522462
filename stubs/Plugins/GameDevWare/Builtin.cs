// Stands in for GameDevWare.Serialization's built-in type serializers: plain values, enums (as numbers),
// byte[] (binary), arrays, lists, dictionaries, object trees, and [DataContract]/[DataMember] types
// (other classes: their public fields and properties), plus Vector3Serializer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace GameDevWare.Serialization.Serializers
{
    internal static class Builtin
    {
        public static TypeSerializer Create(Type t)
        {
            var attr = (TypeSerializerAttribute)Attribute.GetCustomAttribute(t, typeof(TypeSerializerAttribute), false);
            if (attr != null)
                return (TypeSerializer)(attr.SerializerType.GetConstructor(Type.EmptyTypes) != null
                    ? Activator.CreateInstance(attr.SerializerType) : Activator.CreateInstance(attr.SerializerType, t));
            var under = Nullable.GetUnderlyingType(t);
            if (under != null) t = under;
            if (t == typeof(object)) return new TreeSerializer();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(byte[]) || t == typeof(DateTime) || t == typeof(Guid))
                return new PrimitiveSerializer(t);
            if (typeof(IDictionary).IsAssignableFrom(t)) return new DictionarySerializer(t);
            if (typeof(IEnumerable).IsAssignableFrom(t)) return new ArraySerializer(t);
            return new ObjectSerializer(t);
        }

        /// <summary>Reads the value at the current token into the given type and moves past it.</summary>
        public static object Read(IJsonReader reader, Type t)
        {
            if (reader.Token == JsonToken.Null) { reader.NextToken(); return null; }
            return reader.Context.GetSerializerForType(t).Deserialize(reader);
        }

        public static void Skip(IJsonReader reader) { new TreeSerializer().Deserialize(reader); }

        public static void Expect(IJsonReader reader, JsonToken token)
        {
            if (reader.Token != token) throw new SerializationException("Expected " + token + ", found " + reader.Token + ".");
            reader.NextToken();
        }
    }

    internal sealed class PrimitiveSerializer : TypeSerializer
    {
        readonly Type type;
        public PrimitiveSerializer(Type t) { type = t; }

        public override void Serialize(IJsonWriter writer, object value)
        {
            if (value == null) { writer.WriteNull(); return; }
            switch (Type.GetTypeCode(type.IsEnum ? Enum.GetUnderlyingType(type) : type))
            {
                case TypeCode.Boolean: writer.WriteBoolean((bool)value); break;
                case TypeCode.UInt64: writer.WriteNumber(Convert.ToUInt64(value)); break;
                case TypeCode.Single: writer.WriteNumber((float)value); break;
                case TypeCode.Double: case TypeCode.Decimal: writer.WriteNumber(Convert.ToDouble(value)); break;
                case TypeCode.String: writer.WriteString((string)value); break;
                case TypeCode.Char: writer.WriteString(value.ToString()); break;
                case TypeCode.DateTime: writer.WriteString(((DateTime)value).ToString("o", CultureInfo.InvariantCulture)); break;
                case TypeCode.Object:
                    if (!(value is byte[])) writer.WriteString(value.ToString());
                    else if (writer is TokenWriter) ((TokenWriter)writer).WriteBytes((byte[])value);
                    else writer.WriteString(Convert.ToBase64String((byte[])value));
                    break;
                default: writer.WriteNumber(Convert.ToInt64(value)); break;
            }
        }

        public override object Deserialize(IJsonReader reader)
        {
            if (reader.Token != JsonToken.Number && reader.Token != JsonToken.StringLiteral && reader.Token != JsonToken.Boolean && reader.Token != JsonToken.DateTime && reader.Token != JsonToken.Null)
                throw new SerializationException("Expected a value of " + type.Name + ", found " + reader.Token + ".");
            var raw = reader.Value.Raw;
            reader.NextToken();
            if (raw == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(raw)) return raw;
            var inv = CultureInfo.InvariantCulture;
            if (type.IsEnum) return raw is string ? Enum.Parse(type, (string)raw, true) : Enum.ToObject(type, Convert.ChangeType(raw, Enum.GetUnderlyingType(type), inv));
            if (type == typeof(byte[])) return raw is string ? Convert.FromBase64String((string)raw) : raw;
            if (type == typeof(DateTime)) return raw is DateTime ? raw : DateTime.Parse(Convert.ToString(raw, inv), inv, DateTimeStyles.RoundtripKind);
            if (type == typeof(Guid)) return Guid.Parse(Convert.ToString(raw, inv));
            return Convert.ChangeType(raw, type, inv);
        }
    }

    internal sealed class ArraySerializer : TypeSerializer
    {
        readonly Type type, item;
        public ArraySerializer(Type t)
        {
            type = t;
            item = t.IsArray ? t.GetElementType()
                : (t.GetInterfaces().Concat(new[] { t }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0] ?? typeof(object));
        }

        public override void Serialize(IJsonWriter writer, object value)
        {
            var items = ((IEnumerable)value).Cast<object>().ToList();
            writer.WriteArrayBegin(items.Count);
            foreach (var v in items) writer.WriteValue(v, item);
            writer.WriteArrayEnd();
        }

        public override object Deserialize(IJsonReader reader)
        {
            Builtin.Expect(reader, JsonToken.BeginArray);
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
            while (reader.Token != JsonToken.EndOfArray) list.Add(Builtin.Read(reader, item));
            reader.NextToken();
            if (type.IsArray) { var a = Array.CreateInstance(item, list.Count); list.CopyTo(a, 0); return a; }
            if (type.IsInstanceOfType(list)) return list;
            var result = (IList)Activator.CreateInstance(type);
            foreach (var v in list) result.Add(v);
            return result;
        }
    }

    internal sealed class DictionarySerializer : TypeSerializer
    {
        readonly Type type, key, val;
        public DictionarySerializer(Type t)
        {
            type = t.IsInterface ? typeof(Dictionary<string, object>) : t;
            var g = t.GetInterfaces().Concat(new[] { t }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
            key = g != null ? g.GetGenericArguments()[0] : typeof(string);
            val = g != null ? g.GetGenericArguments()[1] : typeof(object);
        }

        public override void Serialize(IJsonWriter writer, object value)
        {
            var d = (IDictionary)value;
            writer.WriteObjectBegin(d.Count);
            foreach (DictionaryEntry e in d)
            {
                writer.WriteMember(Convert.ToString(e.Key is Enum ? Convert.ChangeType(e.Key, Enum.GetUnderlyingType(e.Key.GetType())) : e.Key, CultureInfo.InvariantCulture));
                writer.WriteValue(e.Value, val);
            }
            writer.WriteObjectEnd();
        }

        public override object Deserialize(IJsonReader reader)
        {
            Builtin.Expect(reader, JsonToken.BeginObject);
            var d = (IDictionary)Activator.CreateInstance(type);
            while (reader.Token == JsonToken.Member)
            {
                var name = reader.Value.AsString;
                reader.NextToken();
                object k = key == typeof(string) ? name
                    : key.IsEnum ? Enum.Parse(key, name, true) : Convert.ChangeType(name, key, CultureInfo.InvariantCulture);
                d[k] = Builtin.Read(reader, val);
            }
            Builtin.Expect(reader, JsonToken.EndOfObject);
            return d;
        }
    }

    /// <summary>Values of declared type object: written by their own type, read as plain values,
    /// Dictionary&lt;string, object&gt; and List&lt;object&gt;.</summary>
    internal sealed class TreeSerializer : TypeSerializer
    {
        public override void Serialize(IJsonWriter writer, object value)
        {
            if (value == null || value.GetType() == typeof(object)) { writer.WriteNull(); return; }
            writer.Context.GetSerializerForType(value.GetType()).Serialize(writer, value);
        }

        public override object Deserialize(IJsonReader reader)
        {
            switch (reader.Token)
            {
                case JsonToken.BeginObject:
                    return reader.Context.GetSerializerForType(typeof(Dictionary<string, object>)).Deserialize(reader);
                case JsonToken.BeginArray:
                    return reader.Context.GetSerializerForType(typeof(List<object>)).Deserialize(reader);
                case JsonToken.Number: case JsonToken.StringLiteral: case JsonToken.Boolean: case JsonToken.DateTime: case JsonToken.Null:
                    var raw = reader.Value.Raw;
                    reader.NextToken();
                    return raw;
                default: throw new SerializationException("Unexpected " + reader.Token + ".");
            }
        }
    }

    /// <summary>[DataContract] types: their [DataMember] fields and properties, under DataMember.Name
    /// when given. Other types: public instance fields and properties with both accessors. Members
    /// marked [IgnoreDataMember] or [NonSerialized] are left out; unknown members are skipped when read.</summary>
    internal sealed class ObjectSerializer : TypeSerializer
    {
        sealed class Member
        {
            public string Name; public Type Type; public Func<object, object> Get; public Action<object, object> Set;
        }

        readonly Type type;
        readonly List<Member> members = new List<Member>();

        public ObjectSerializer(Type t)
        {
            type = t;
            bool contract = Attribute.IsDefined(t, typeof(DataContractAttribute));
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var m in t.GetMembers(all))
            {
                var f = m as FieldInfo;
                var p = m as PropertyInfo;
                if ((f == null && p == null) || (p != null && p.GetIndexParameters().Length > 0) || (f != null && f.Name.Contains("k__BackingField"))) continue;
                if (Attribute.IsDefined(m, typeof(IgnoreDataMemberAttribute)) || Attribute.IsDefined(m, typeof(NonSerializedAttribute))) continue;
                var dm = (DataMemberAttribute)Attribute.GetCustomAttribute(m, typeof(DataMemberAttribute));
                if (contract ? dm == null : (f != null ? !f.IsPublic || f.IsInitOnly : p.GetGetMethod() == null || p.GetSetMethod() == null)) continue;
                if (p != null && (p.GetGetMethod(true) == null || p.GetSetMethod(true) == null)) continue;
                members.Add(new Member
                {
                    Name = dm != null && !string.IsNullOrEmpty(dm.Name) ? dm.Name : m.Name,
                    Type = f != null ? f.FieldType : p.PropertyType,
                    Get = f != null ? (Func<object, object>)f.GetValue : p.GetValue,
                    Set = f != null ? (Action<object, object>)f.SetValue : p.SetValue,
                });
            }
        }

        public override void Serialize(IJsonWriter writer, object value)
        {
            writer.WriteObjectBegin(members.Count);
            foreach (var m in members)
            {
                writer.WriteMember(m.Name);
                writer.WriteValue(m.Get(value), m.Type);
            }
            writer.WriteObjectEnd();
        }

        public override object Deserialize(IJsonReader reader)
        {
            Builtin.Expect(reader, JsonToken.BeginObject);
            var obj = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            while (reader.Token == JsonToken.Member)
            {
                var name = reader.Value.AsString;
                reader.NextToken();
                var m = members.FirstOrDefault(x => x.Name == name);
                if (m == null) { Builtin.Skip(reader); continue; }
                var v = Builtin.Read(reader, m.Type);
                if (v != null || !m.Type.IsValueType) m.Set(obj, v);
            }
            Builtin.Expect(reader, JsonToken.EndOfObject);
            return obj;
        }
    }

    /// <summary>UnityEngine.Vector3 as an object with members x, y and z.</summary>
    public sealed class Vector3Serializer : TypeSerializer
    {
        public override void Serialize(IJsonWriter writer, object value)
        {
            var v = (UnityEngine.Vector3)value;
            writer.WriteObjectBegin(3);
            writer.WriteMember("x"); writer.WriteNumber(v.x);
            writer.WriteMember("y"); writer.WriteNumber(v.y);
            writer.WriteMember("z"); writer.WriteNumber(v.z);
            writer.WriteObjectEnd();
        }

        public override object Deserialize(IJsonReader reader)
        {
            var d = (Dictionary<string, object>)reader.Context.GetSerializerForType(typeof(Dictionary<string, object>)).Deserialize(reader);
            Func<string, float> get = k => { object o; return d.TryGetValue(k, out o) && o != null ? Convert.ToSingle(o, CultureInfo.InvariantCulture) : 0f; };
            return new UnityEngine.Vector3(get("x"), get("y"), get("z"));
        }
    }
}
