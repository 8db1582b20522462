// Part of the engine stand-in (no Unity type): Unity's serialization rules for fields (public or
// [SerializeField], not static/readonly/[NonSerialized], of a serializable type; the engine's own
// types keep all their fields, an auto-property's named after the property), used by
// Instantiate (copying fields with references remapped), JsonUtility and AssetFiles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // A new object as Unity makes it: its serialized strings, arrays, lists and plain
        // serializable objects that are still null are made empty (nested up to Unity's depth).
        internal static object Create(Type type, int depth = 0)
        {
            var o = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            // Nested plain objects are created only while depth is below 7, so only about seven
            // levels get filled. Unity's serializer goes to a depth of ten.
            if (!type.IsValueType && depth < 7)
                foreach (var f in Fields(type))
                    if (f.GetValue(o) == null && Empty(f.FieldType, depth) is object v) f.SetValue(o, v);
            return o;
        }

        static object Empty(Type t, int depth) =>
            t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) :
            Element(t) != null ? Activator.CreateInstance(t) :
            t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(Object).Assembly ? Create(t, depth + 1) : null;

        static bool EngineValue(Type t) => t.IsValueType && t.Assembly == typeof(Object).Assembly && !t.IsEnum;

        // The fields Unity would serialize for this type, base classes first.
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f =>
                    !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
                    (t.Assembly == typeof(Object).Assembly || (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.Name.Contains("<")) &&
                    Serializable(f.FieldType)));
            return fieldCache[type] = list.ToArray();
        }

        // The key of a field in JSON: its name, or for an engine type's auto-property the property's name.
        internal static string JsonName(FieldInfo f) => f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;

        internal static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        internal static bool Serializable(Type t)
        {
            var e = Element(t);
            if (e != null) return Element(e) == null && Serializable(e);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || EngineValue(t)) return true;
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.Namespace?.StartsWith("System") == true) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.Assembly == typeof(Object).Assembly && t.IsClass);
        }

        // ---- copying (Instantiate) ----
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var r) ? r : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList l when Element(v.GetType()) != null:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(CloneValue(x, map, depth));
                    return list;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || EngineValue(t) || depth > 10) return v;
            var copy = Create(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // ---- JSON ----
        internal static JObject ToJson(object obj)
        {
            var j = new JObject();
            foreach (var f in Fields(obj.GetType())) j[JsonName(f)] = WriteValue(f.GetValue(obj), 0);
            return j;
        }

        static JToken WriteValue(object v, int depth)
        {
            switch (v)
            {
                case null: return JValue.CreateNull();
                case Object o: return new JObject { ["instanceID"] = o ? o.GetInstanceID() : 0 };
                case string s: return new JValue(s);
                case Enum e: return new JValue(Convert.ToInt64(e));
                case IList l: return new JArray(l.Cast<object>().Select(x => WriteValue(x, depth)));
            }
            if (v.GetType().IsPrimitive) return new JValue(v);
            return depth > 10 ? new JObject() : ToJsonDepth(v, depth + 1);
        }
        static JObject ToJsonDepth(object v, int depth)
        {
            var j = new JObject();
            foreach (var f in Fields(v.GetType())) j[JsonName(f)] = WriteValue(f.GetValue(v), depth);
            return j;
        }

        // Fills the object's serialized fields from the JSON keys that name them; others keep their value.
        // resolve turns a reference token into an Object (null: references are not read).
        internal static void FromJson(JObject j, object target, Func<JToken, Type, Object> resolve)
        {
            foreach (var f in Fields(target.GetType()))
            {
                var tok = j[JsonName(f)];
                if (tok == null) foreach (Serialization.FormerlySerializedAsAttribute a in f.GetCustomAttributes(typeof(Serialization.FormerlySerializedAsAttribute), false)) tok ??= j[a.oldName];
                if (tok != null) f.SetValue(target, ReadValue(tok, f.FieldType, f.GetValue(target), resolve));
            }
        }

        internal static object ReadValue(JToken tok, Type type, object current, Func<JToken, Type, Object> resolve)
        {
            if (typeof(Object).IsAssignableFrom(type)) return tok.Type == JTokenType.Null || resolve == null ? null : resolve(tok, type);
            if (tok.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            // An enum is read from its name, matched without regard to case, as well as from its
            // number. Unity's JsonUtility reads only the number.
            if (type.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(type, (string)tok, true) : Enum.ToObject(type, (long)tok);
            if (type.IsPrimitive || type == typeof(string)) return tok.ToObject(type);
            var e = Element(type);
            if (e != null)
            {
                var items = ((JArray)tok).Select(x => ReadValue(x, e, null, resolve)).ToList();
                if (type.IsArray) { var a = Array.CreateInstance(e, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(type);
                foreach (var x in items) l.Add(x);
                return l;
            }
            var obj = current ?? Create(type);
            if (tok is JObject jo) FromJson(jo, obj, resolve);
            return obj;
        }

        internal static Type FindType(string name)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = a.GetType(name);
                if (t != null) return t;
            }
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in SafeTypes(a))
                    if (t.Name == name || t.FullName == name) return t;
            return null;
        }
        static Type[] SafeTypes(Assembly a) { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } }
    }
}
