// Stands in for GameDevWare.Serialization (Json & MessagePack serialization): the option enums, the
// token reader/writer interfaces, SerializationContext, TypeSerializer and its attribute.
using System;
using System.Collections.Generic;

namespace GameDevWare.Serialization
{
    [Flags]
    public enum SerializationOptions { None = 0, SuppressTypeInformation = 1 }

    public enum JsonToken { None, BeginArray, EndOfArray, BeginObject, EndOfObject, Member, Number, StringLiteral, DateTime, Boolean, Null, EndOfStream }

    /// <summary>The current token's value: Type is the CLR type of a plain value (long, double, string,
    /// bool, byte[]), typeof(object) at the start of an object or array, null for null.</summary>
    public interface IValueInfo
    {
        Type Type { get; }
        object Raw { get; }
        string AsString { get; }
    }

    /// <summary>A token stream. TypeSerializer.Deserialize reads the value at the current token and
    /// leaves the reader on the token after it; NextToken moves one token on.</summary>
    public interface IJsonReader
    {
        SerializationContext Context { get; }
        JsonToken Token { get; }
        IValueInfo Value { get; }
        bool NextToken();
    }

    /// <summary>Writes tokens. Object and array sizes are counted by the writer itself, so the counts
    /// passed to *Begin are only hints.</summary>
    public interface IJsonWriter
    {
        SerializationContext Context { get; }
        void WriteObjectBegin(int numberOfMembers);
        void WriteObjectEnd();
        void WriteArrayBegin(int numberOfItems);
        void WriteArrayEnd();
        void WriteMember(string memberName);
        void WriteNumber(int number);
        void WriteNumber(long number);
        void WriteNumber(ulong number);
        void WriteNumber(float number);
        void WriteNumber(double number);
        void WriteString(string value);
        void WriteBoolean(bool value);
        void WriteNull();
        /// <summary>Writes any value through the context's serializer for its type (null as null).</summary>
        void WriteValue(object value, Type valueType);
    }

    public abstract class TypeSerializer
    {
        public abstract object Deserialize(IJsonReader reader);
        public abstract void Serialize(IJsonWriter writer, object value);
    }

    /// <summary>Names the TypeSerializer of the type it marks; it is created with a parameterless
    /// constructor, or one taking the marked type.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class TypeSerializerAttribute : Attribute
    {
        public readonly Type SerializerType;
        public TypeSerializerAttribute(Type serializerType) { SerializerType = serializerType; }
    }

    /// <summary>Options and serializers for one run. Serializers holds the caller's own (e.g. Vector3);
    /// the rest are made on demand (see Serializers/Builtin.cs).</summary>
    public class SerializationContext
    {
        public SerializationOptions Options { get; set; }
        public Dictionary<Type, TypeSerializer> Serializers { get; } = new Dictionary<Type, TypeSerializer>();
        readonly Dictionary<Type, TypeSerializer> made = new Dictionary<Type, TypeSerializer>();

        public TypeSerializer GetSerializerForType(Type valueType)
        {
            if (valueType == null) throw new ArgumentNullException("valueType");
            TypeSerializer s;
            if (Serializers.TryGetValue(valueType, out s) || made.TryGetValue(valueType, out s)) return s;
            made[valueType] = s = global::GameDevWare.Serialization.Serializers.Builtin.Create(valueType);
            return s;
        }
    }
}
