// Stand-in for UnityEngine.JsonUtility: Unity's field rules (public or [SerializeField], serializable
// types; enums as numbers; references to Objects as {"instanceID":n}, not read back).
using System;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : Serializer.ToJson(obj).ToString(prettyPrint ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // Unity also throws ArgumentNullException for a null type and rejects abstract types;
            // here only Object types are refused.
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            var obj = Serializer.Create(type);
            Serializer.FromJson(JObject.Parse(json), obj, null);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) Serializer.FromJson(JObject.Parse(json), objectToOverwrite, null);
        }
    }
}
