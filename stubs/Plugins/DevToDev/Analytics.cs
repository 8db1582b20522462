// Stands in for the DevToDev analytics SDK (DevToDev.Analytics, CustomEventParams, AccrualType,
// SocialNetwork). Analytics: every call is kept in memory and logged (PluginCallLog); nothing is sent.
using System.Collections.Generic;

namespace DevToDev
{
    public enum AccrualType { EARNED, SOLD }

    public sealed class SocialNetwork
    {
        public static readonly SocialNetwork Facebook = new SocialNetwork("fb");
        readonly string code;
        SocialNetwork(string code) { this.code = code; }
        public override string ToString() { return code; }
    }

    public class CustomEventParams
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void AddParam(string key, int value) { values[key] = value; }
        public void AddParam(string key, long value) { values[key] = value; }
        public void AddParam(string key, double value) { values[key] = value; }
        public void AddParam(string key, string value) { values[key] = value; }
        public override string ToString() { return string.Join(", ", values); }
    }

    public static class Analytics
    {
        static string userId;
        public static string UserId { get { return userId; } set { userId = value; PluginCallLog.Keep("DevToDev", "UserId", value); } }

        /// <summary>
        /// The secret is ignored and left out of the call log; only appId is kept.
        /// </summary>
        public static void Initialize(string appId, string secret) { PluginCallLog.Keep("DevToDev", "Initialize", appId); }
        public static void SetActiveLog(bool isActive) { PluginCallLog.Keep("DevToDev", "SetActiveLog", isActive); }
        public static void CustomEvent(string eventName, CustomEventParams eventParams) { PluginCallLog.Keep("DevToDev", "CustomEvent", eventName, eventParams); }
        public static void CurrentLevel(int level) { PluginCallLog.Keep("DevToDev", "CurrentLevel", level); }
        public static void LevelUp(int level) { PluginCallLog.Keep("DevToDev", "LevelUp", level); }
        public static void CurrencyAccrual(int amount, string currencyName, AccrualType accrualType) { PluginCallLog.Keep("DevToDev", "CurrencyAccrual", amount, currencyName, accrualType); }
        public static void SocialNetworkConnect(SocialNetwork socialNetwork) { PluginCallLog.Keep("DevToDev", "SocialNetworkConnect", socialNetwork); }
        public static void SocialNetworkPost(SocialNetwork socialNetwork, string reason) { PluginCallLog.Keep("DevToDev", "SocialNetworkPost", socialNetwork, reason); }
        public static void RealPayment(string transactionId, float inAppPrice, string inAppName, string inAppCurrencyISOCode) { PluginCallLog.Keep("DevToDev", "RealPayment", transactionId, inAppPrice, inAppName, inAppCurrencyISOCode); }
    }
}
