using System.Collections.Generic;

namespace Match3Engine
{
    /// <summary>
    /// What a won level hands to the task logics: the rewards, the level number, the coins for the
    /// win and the coins collected on top, and whether the level was timed.
    /// </summary>
    public class RewardsData
    {
        public List<Match3Level.LevelReward> rewards;
        public int levelNum;
        public int bonus1Count;
        public int bonus2Count;
        public bool timerSession;
    }
}
