// Stands in for the SimpleJSON plug-in (JSONNode, JSONClass, JSONArray, JSONData, JSON.Parse): a tree of
// JSON values with string-keyed and indexed access, As* conversions and ToString writing real JSON.
// Parsing is handed on to Newtonsoft.Json. As in the plug-in, reading a missing key or index gives a
// placeholder node that equals null and, when assigned to, adds itself to its parent.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
    }

    public class JSONNode
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(this, null); } set { } }
        public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { } }
        public virtual string Value { get { return ""; } }
        public virtual int Count { get { return 0; } }
        public virtual void Add(string aKey, JSONNode aItem) { }

        // Setting a number on a node replaces its value (JSONData) or creates it (placeholder).
        internal virtual void Set(JSONData aData) { }

        public virtual int AsInt
        {
            get { int v; if (int.TryParse(Value, NumberStyles.Integer, Inv, out v)) return v; double d; return double.TryParse(Value, NumberStyles.Float, Inv, out d) ? (int)d : 0; }
            set { Set(new JSONData(value.ToString(Inv), JSONData.Kind.Number)); }
        }
        public virtual float AsFloat { get { float v; return float.TryParse(Value, NumberStyles.Float, Inv, out v) ? v : 0f; } }
        public virtual bool AsBool { get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); } }
        public virtual JSONArray AsArray { get { return this as JSONArray; } }
        public virtual JSONClass AsObject { get { return this as JSONClass; } }

        public static implicit operator JSONNode(string s) { return new JSONData(s); }
        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && (a is JSONLazyCreator || (a is JSONData && ((JSONData)a).kind == JSONData.Kind.Null))) return true;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
        internal virtual void Write(StringBuilder sb) { sb.Append("null"); }

        public static string Escape(string aText)
        {
            var sb = new StringBuilder(aText.Length + 8);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default: if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>Null or blank text gives null; text that is not JSON throws.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            using (var reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
                return From(JToken.Load(reader));
        }

        static JSONNode From(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    var o = new JSONClass();
                    foreach (var p in (JObject)t) o.Add(p.Key, From(p.Value));
                    return o;
                case JTokenType.Array:
                    var a = new JSONArray();
                    foreach (var item in (JArray)t) a.Add(From(item));
                    return a;
                case JTokenType.Integer:
                case JTokenType.Float: return new JSONData(t.ToString(Formatting.None), JSONData.Kind.Number);
                case JTokenType.Boolean: return new JSONData((bool)t ? "true" : "false", JSONData.Kind.Bool);
                case JTokenType.Null:
                case JTokenType.Undefined: return new JSONData(null, JSONData.Kind.Null);
                default: return new JSONData((string)t);
            }
        }
    }

    public class JSONData : JSONNode
    {
        internal enum Kind { String, Number, Bool, Null }
        internal Kind kind;
        string value;

        public JSONData(string aData) { value = aData; kind = aData == null ? Kind.Null : Kind.String; }
        internal JSONData(string aData, Kind aKind) { value = aData; kind = aKind; }

        public override string Value { get { return value; } }
        internal override void Set(JSONData aData) { value = aData.value; kind = aData.kind; }

        internal override void Write(StringBuilder sb)
        {
            if (kind == Kind.String) sb.Append('"').Append(Escape(value)).Append('"');
            else sb.Append(value ?? "null");
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();

        /// <summary>An index past the end reads as a placeholder and, when set, appends.</summary>
        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONLazyCreator(this, null); }
            set { if (aIndex >= 0 && aIndex < list.Count) list[aIndex] = value; else list.Add(value); }
        }
        public override int Count { get { return list.Count; } }
        public override void Add(string aKey, JSONNode aItem) { list.Add(aItem); }
        public void Add(JSONNode aItem) { list.Add(aItem); }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                if (list[i] == null) sb.Append("null"); else list[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();
        readonly List<string> order = new List<string>();

        public override JSONNode this[string aKey]
        {
            get { JSONNode n; return dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(this, aKey); }
            set { Add(aKey, value); }
        }
        public override int Count { get { return dict.Count; } }

        /// <summary>A key already present is replaced in place.</summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            if (!dict.ContainsKey(aKey)) order.Add(aKey);
            dict[aKey] = aItem;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < order.Count; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append('"').Append(Escape(order[i])).Append("\":");
                var n = dict[order[i]];
                if (n == null) sb.Append("null"); else n.Write(sb);
            }
            sb.Append('}');
        }
    }

    /// <summary>The placeholder read for a missing key or index: equals null, reads as empty, and adds
    /// itself to its parent once a value is set on it.</summary>
    internal class JSONLazyCreator : JSONNode
    {
        readonly JSONNode parent;
        readonly string key;

        public JSONLazyCreator(JSONNode aParent, string aKey) { parent = aParent; key = aKey; }

        void Attach(JSONNode node) { parent.Add(key, node); }

        public override void Add(string aKey, JSONNode aItem) { var c = new JSONClass(); c.Add(aKey, aItem); Attach(c); }
        internal override void Set(JSONData aData) { Attach(aData); }
        public override JSONArray AsArray { get { var a = new JSONArray(); Attach(a); return a; } }
        public override JSONClass AsObject { get { var c = new JSONClass(); Attach(c); return c; } }
        internal override void Write(StringBuilder sb) { sb.Append("null"); }
    }
}
