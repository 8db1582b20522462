using System;

namespace RanchoBlastAnalytics
{
    /// <summary>
    /// One level attempt as the back office records it: level, goals and tiles received, moves,
    /// boosters, coins and deposits of the attempt.
    /// </summary>
    public class LevelAttemptInfo
    {
        public string ABGroup;
        public int AddSteps;
        public int LevelId;
        public int BundleVersion;
        public int BoostsBeforeLvl;
        public int BoostsOnLvl;
        public int CoinsSpent;
        public bool Completed;
        public string GameUserId;
        public int Goal1;
        public int Goal2;
        public int Goal3;
        public int Goal4;
        public int GoldValue;
        public float Gross;
        public bool IsTutorial;
        public int LevelVer;
        public DateTime LevelVerDate;
        public bool NewDepositor;
        public int StepsLim;
        public int TilesRec1;
        public int TilesRec2;
        public int TilesRec3;
        public int TilesRec4;
        public int TypeId;
        public int UnusedSteps;
        public bool IsDepositorClient;
    }
}
