// Stands in for the AppsFlyer attribution SDK for Unity (static AppsFlyer). Analytics: every call is
// kept in memory and logged (PluginCallLog); nothing is sent.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { PluginCallLog.Keep("AppsFlyer", "setAppsFlyerKey", key); }
    public static void setIsDebug(bool shouldEnable) { PluginCallLog.Keep("AppsFlyer", "setIsDebug", shouldEnable); }
    public static void setAppID(string appleAppId) { PluginCallLog.Keep("AppsFlyer", "setAppID", appleAppId); }
    public static void init(string devKey) { PluginCallLog.Keep("AppsFlyer", "init", devKey); }
    public static void setCustomerUserID(string id) { PluginCallLog.Keep("AppsFlyer", "setCustomerUserID", id); }
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { PluginCallLog.Keep("AppsFlyer", "trackRichEvent", eventName, eventValues); }
}
