// Stands in for GameDevWare.Serialization's MsgPack and Json entry points and its token reader/writer.
// The token stream goes through Newtonsoft.Json (text JSON, or a JToken tree), and MessagePack bytes
// are written and read by the MessagePack package. Type information is never written, whatever the
// options say.
using System;
using System.Buffers;
using System.IO;
using System.Linq;
using GameDevWare.Serialization.Serializers;
using MessagePack;
using Newtonsoft.Json.Linq;
using NJ = Newtonsoft.Json;

namespace GameDevWare.Serialization
{
    public static class MsgPack
    {
        public static void Serialize<T>(T objectToSerialize, Stream msgPackOutput, SerializationOptions options) { Serialize(objectToSerialize, msgPackOutput, new SerializationContext { Options = options }); }

        public static void Serialize<T>(T objectToSerialize, Stream msgPackOutput, SerializationContext context)
        {
            var tree = new NJ.Linq.JTokenWriter();
            new TokenWriter(tree, context).WriteValue(objectToSerialize, typeof(T));
            var buffer = new ArrayBufferWriter<byte>();
            var w = new MessagePackWriter(buffer);
            Write(ref w, tree.Token ?? JValue.CreateNull());
            w.Flush();
            msgPackOutput.Write(buffer.WrittenSpan);
        }

        public static T Deserialize<T>(Stream msgPackInput, SerializationOptions options) { return Deserialize<T>(msgPackInput, new SerializationContext { Options = options }); }

        public static T Deserialize<T>(Stream msgPackInput, SerializationContext context)
        {
            var ms = new MemoryStream();
            msgPackInput.CopyTo(ms);
            var r = new MessagePackReader(new ReadOnlyMemory<byte>(ms.ToArray()));
            var reader = new TokenReader(new JTokenReader(Read(ref r)), context);
            return (T)(Builtin.Read(reader, typeof(T)) ?? default(T));
        }

        static void Write(ref MessagePackWriter w, JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    var o = (JObject)t;
                    w.WriteMapHeader(o.Count);
                    foreach (var p in o) { w.Write(p.Key); Write(ref w, p.Value); }
                    break;
                case JTokenType.Array:
                    var a = (JArray)t;
                    w.WriteArrayHeader(a.Count);
                    foreach (var item in a) Write(ref w, item);
                    break;
                case JTokenType.Integer:
                    var iv = ((JValue)t).Value;
                    if (iv is ulong) w.Write((ulong)iv); else w.Write(Convert.ToInt64(iv));
                    break;
                case JTokenType.Float:
                    var fv = ((JValue)t).Value;
                    if (fv is float) w.Write((float)fv); else w.Write(Convert.ToDouble(fv));
                    break;
                case JTokenType.Boolean: w.Write((bool)t); break;
                case JTokenType.Bytes: w.Write((byte[])((JValue)t).Value); break;
                case JTokenType.Null: case JTokenType.Undefined: w.WriteNil(); break;
                default: w.Write((string)t); break;
            }
        }

        static JToken Read(ref MessagePackReader r)
        {
            switch (r.NextMessagePackType)
            {
                case MessagePackType.Map:
                    int n = r.ReadMapHeader();
                    var o = new JObject();
                    for (int i = 0; i < n; i++)
                    {
                        var key = r.NextMessagePackType == MessagePackType.String ? r.ReadString() : Read(ref r).ToString();
                        o[key] = Read(ref r);
                    }
                    return o;
                case MessagePackType.Array:
                    int c = r.ReadArrayHeader();
                    var a = new JArray();
                    for (int i = 0; i < c; i++) a.Add(Read(ref r));
                    return a;
                case MessagePackType.Integer: return r.NextCode == MessagePackCode.UInt64 ? new JValue(r.ReadUInt64()) : new JValue(r.ReadInt64());
                case MessagePackType.Float: return new JValue(r.ReadDouble());
                case MessagePackType.Boolean: return new JValue(r.ReadBoolean());
                case MessagePackType.String: return new JValue(r.ReadString());
                case MessagePackType.Binary: return new JValue(r.ReadBytes()?.ToArray());
                case MessagePackType.Extension: r.Skip(); return JValue.CreateNull();
                default: r.ReadNil(); return JValue.CreateNull();
            }
        }
    }

    public static class Json
    {
        public static string SerializeToString<T>(T objectToSerialize, SerializationContext context)
        {
            var sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (var w = new NJ.JsonTextWriter(sw)) new TokenWriter(w, context).WriteValue(objectToSerialize, typeof(T));
            return sw.ToString();
        }
    }

    /// <summary>IJsonWriter over a Newtonsoft.Json writer.</summary>
    internal sealed class TokenWriter : IJsonWriter
    {
        readonly NJ.JsonWriter w;
        public TokenWriter(NJ.JsonWriter writer, SerializationContext context) { w = writer; Context = context ?? new SerializationContext(); }

        public SerializationContext Context { get; private set; }
        public void WriteObjectBegin(int numberOfMembers) { w.WriteStartObject(); }
        public void WriteObjectEnd() { w.WriteEndObject(); }
        public void WriteArrayBegin(int numberOfItems) { w.WriteStartArray(); }
        public void WriteArrayEnd() { w.WriteEndArray(); }
        public void WriteMember(string memberName) { w.WritePropertyName(memberName); }
        public void WriteNumber(int number) { w.WriteValue((long)number); }
        public void WriteNumber(long number) { w.WriteValue(number); }
        public void WriteNumber(ulong number) { w.WriteValue(number); }
        public void WriteNumber(float number) { w.WriteValue(number); }
        public void WriteNumber(double number) { w.WriteValue(number); }
        public void WriteString(string value) { w.WriteValue(value); }
        public void WriteBoolean(bool value) { w.WriteValue(value); }
        public void WriteNull() { w.WriteNull(); }
        public void WriteBytes(byte[] value) { w.WriteValue(value); }

        public void WriteValue(object value, Type valueType)
        {
            if (value == null) { w.WriteNull(); return; }
            var t = valueType == null || valueType == typeof(object) || valueType.IsInterface || valueType.IsAbstract ? value.GetType() : valueType;
            Context.GetSerializerForType(t).Serialize(this, value);
        }
    }

    /// <summary>IJsonReader over a Newtonsoft.Json reader; it starts on the first token.</summary>
    internal sealed class TokenReader : IJsonReader, IValueInfo
    {
        readonly NJ.JsonReader r;
        public TokenReader(NJ.JsonReader reader, SerializationContext context) { r = reader; Context = context ?? new SerializationContext(); NextToken(); }

        public SerializationContext Context { get; private set; }
        public JsonToken Token { get; private set; }
        public IValueInfo Value { get { return this; } }
        public object Raw { get; private set; }
        public string AsString { get { return Raw == null ? null : Convert.ToString(Raw, System.Globalization.CultureInfo.InvariantCulture); } }
        public Type Type
        {
            get { return Token == JsonToken.BeginObject || Token == JsonToken.BeginArray ? typeof(object) : Raw == null ? null : Raw.GetType(); }
        }

        public bool NextToken()
        {
            if (!r.Read()) { Token = JsonToken.EndOfStream; Raw = null; return false; }
            Raw = r.Value;
            switch (r.TokenType)
            {
                case NJ.JsonToken.StartObject: Token = JsonToken.BeginObject; break;
                case NJ.JsonToken.EndObject: Token = JsonToken.EndOfObject; break;
                case NJ.JsonToken.StartArray: Token = JsonToken.BeginArray; break;
                case NJ.JsonToken.EndArray: Token = JsonToken.EndOfArray; break;
                case NJ.JsonToken.PropertyName: Token = JsonToken.Member; break;
                case NJ.JsonToken.Integer: case NJ.JsonToken.Float: Token = JsonToken.Number; break;
                case NJ.JsonToken.Boolean: Token = JsonToken.Boolean; break;
                case NJ.JsonToken.Date: Token = JsonToken.DateTime; break;
                case NJ.JsonToken.Null: case NJ.JsonToken.Undefined: Token = JsonToken.Null; break;
                case NJ.JsonToken.Comment: return NextToken();
                default: Token = JsonToken.StringLiteral; break;
            }
            return true;
        }
    }
}
