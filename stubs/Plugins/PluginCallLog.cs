// Shared by the analytics, ad and social plug-in stand-ins (DevToDev, AppsFlyer, BackOffice, IronSource,
// GuruTraff, Facebook, ...): each call is kept in memory and written with UnityEngine.Debug.Log;
// nothing is sent anywhere.
using System.Collections.Generic;
using System.Linq;

internal static class PluginCallLog
{
    /// <summary>Every call kept so far, as "Sdk.Call(arg, ...)".</summary>
    public static readonly List<string> Calls = new List<string>();

    public static void Keep(string sdk, string call, params object[] args)
    {
        var line = sdk + "." + call + "(" + string.Join(", ", args.Select(Show)) + ")";
        lock (Calls) Calls.Add(line);
        UnityEngine.Debug.Log("[" + sdk + " stand-in, not sent] " + line);
    }

    static string Show(object a)
    {
        var d = a as System.Collections.IDictionary;
        if (d == null) return a == null ? "null" : a.ToString();
        return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ": " + Show(d[k]))) + "}";
    }
}
