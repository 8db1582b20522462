// Stands in for the JSONObject plug-in (global JSONObject with Type, AddField, Add, ToString): builds a
// JSON object or array and writes it as JSON text. As in the plug-in, strings are written as given,
// without escaping (callers escape first where needed, see JSONExtensions.AddFieldEscaped).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type { OBJECT, ARRAY }

    readonly Type type;
    readonly List<KeyValuePair<string, object>> items = new List<KeyValuePair<string, object>>();

    public JSONObject() : this(Type.OBJECT) { }
    public JSONObject(Type t) { type = t; }

    /// <summary>Numbers, bools, strings, null, other JSONObjects, or anything else (written as its
    /// ToString: a SimpleJSON node thus gives its JSON).</summary>
    public void AddField(string name, object value) { items.Add(new KeyValuePair<string, object>(name, value)); }
    public void Add(JSONObject value) { items.Add(new KeyValuePair<string, object>(null, value)); }

    public override string ToString()
    {
        var sb = new StringBuilder();
        sb.Append(type == Type.ARRAY ? '[' : '{');
        for (int i = 0; i < items.Count; i++)
        {
            if (i > 0) sb.Append(',');
            if (type == Type.OBJECT) sb.Append('"').Append(items[i].Key).Append("\":");
            Write(sb, items[i].Value);
        }
        return sb.Append(type == Type.ARRAY ? ']' : '}').ToString();
    }

    static void Write(StringBuilder sb, object v)
    {
        if (v == null) sb.Append("null");
        else if (v is string) sb.Append('"').Append((string)v).Append('"');
        else if (v is bool) sb.Append((bool)v ? "true" : "false");
        else if (v is float) sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
        else if (v is double) sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture));
        else if (v is Enum) sb.Append('"').Append(v).Append('"');
        else if (v is IConvertible && Convert.GetTypeCode(v) >= TypeCode.SByte && Convert.GetTypeCode(v) <= TypeCode.Decimal) sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
        else if (v is JSONObject || v is SimpleJSON.JSONNode) sb.Append(v);
        else sb.Append('"').Append(v).Append('"');
    }
}
