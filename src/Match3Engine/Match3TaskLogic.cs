/*
 * Gives each task-logic hook an empty default so a subclass overrides only what it needs;
 * SessionAssistant sorts its registered logics before calling StartLevel on each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Base of the task logics that run beside a level: each routine and hook does nothing unless
    /// a subclass overrides it. Logics sort by Prior.
    /// </summary>
    public abstract class Match3TaskLogic : IMatch3TaskLogic
    {
        /// <summary>
        /// Starts at 0, so logics that never set Prior tie with one another.
        /// </summary>
        protected int m_Prior;

        public int Prior
        {
            get { return m_Prior; }
            set { m_Prior = value; }
        }

        /// <summary>
        /// yield break ends the routine at once, so a caller waiting on it goes on in the same
        /// frame.
        /// </summary>
        public virtual IEnumerator FinishLevelRoutine() { yield break; }
        public virtual IEnumerator NoTimeRoutine() { yield break; }
        public virtual IEnumerator NoMovesRoutine() { yield break; }
        public virtual IEnumerator LizzardRunAwayRoutine() { yield break; }

        public virtual void StartLevel() { }
        public virtual void QuitLevel() { }
        public virtual void SetExtraBoosters() { }
        public virtual void OnFirstMove() { }

        public virtual void SendRewardsAfterConvert(List<Match3Level.LevelReward> rewards) { }
        public virtual void SendRewardsBeforeConvert(List<Match3Level.LevelReward> rewards) { }
        public virtual void SendRewardsData(RewardsData rewardsData) { }

        public virtual void OnExplosiveChainEnd(Vector3 pos, int length) { }
        public virtual void AddCollectItem(int slotId, int count) { }

        public int CompareTo(IMatch3TaskLogic other)
        {
            // Ascending: Prior 1 against 3 gives a negative result, so the Prior 1 logic sorts
            // first; equal Priors give 0 and no fixed order.
            return Prior.CompareTo(other.Prior);
        }
    }
}
