// Stands in for the BackOffice analytics SDK (BackOfficeSDK.BackOffice, LevelAttemptInfo). Analytics:
// every call is kept in memory and logged (PluginCallLog); nothing is sent.
using System;

namespace BackOfficeSDK
{
    public static class BackOffice
    {
        public static bool LogEnable { get; set; }

        public static void LevelAttempt(LevelAttemptInfo info) { PluginCallLog.Keep("BackOffice", "LevelAttempt", info.LevelId, info.Completed); }
        public static void Purchase(float price, string currency, string productId, string transactionId) { PluginCallLog.Keep("BackOffice", "Purchase", price, currency, productId, transactionId); }
    }

    /// <summary>One level attempt, as reported by the game.</summary>
    public class LevelAttemptInfo
    {
        public string ABGroup { get; set; }
        public int AddSteps { get; set; }
        public int LevelId { get; set; }
        public int BundleVersion { get; set; }
        public int BoostsBeforeLvl { get; set; }
        public int BoostsOnLvl { get; set; }
        public int CoinsSpent { get; set; }
        public bool Completed { get; set; }
        public string GameUserId { get; set; }
        public int Goal1 { get; set; }
        public int Goal2 { get; set; }
        public int Goal3 { get; set; }
        public int Goal4 { get; set; }
        public int GoldValue { get; set; }
        public float Gross { get; set; }
        public bool IsTutorial { get; set; }
        public int LevelVer { get; set; }
        public DateTime LevelVerDate { get; set; }
        public bool NewDepositor { get; set; }
        public int StepsLim { get; set; }
        public int TilesRec1 { get; set; }
        public int TilesRec2 { get; set; }
        public int TilesRec3 { get; set; }
        public int TilesRec4 { get; set; }
        public int TypeId { get; set; }
        public int UnusedSteps { get; set; }
        public bool IsDepositorClient { get; set; }
    }
}
