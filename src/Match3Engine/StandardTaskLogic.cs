/*
 * Gives the level-end behaviour with priority 50. It stores the coin counts before and after
 * reward conversion, along with the reward data, and opens the level-complete, out-of-moves or
 * time-up window. As a try-again handler it reports that it can show, and on exit it runs the
 * try-again callback.
 */
using System.Collections.Generic;
using EventBus;
using Match3Engine.Core.EventSystem;
using Match3Engine.FUE;
using UnityEngine;

namespace Match3Engine {
    public class StandardTaskLogic : Match3TaskLogic, ITryAgainHandler
    {
        private const int MAX_PRIOR = 50;

        protected int coinsBeforeConvert;
        protected int coinsAfterConvert;
        protected RewardsData rewardsData;

        public StandardTaskLogic() {
            m_Prior = MAX_PRIOR;
        }
        
        public override void SendRewardsBeforeConvert(List<Match3Level.LevelReward> rewards) 
        {
            // Takes the count of the first Coins entry in the list.
            var coinReward = rewards.Find(x => x.type == SoftCurrencyType.Coins);
            coinsBeforeConvert = coinReward.count;
        }
        
        public override void SendRewardsAfterConvert(List<Match3Level.LevelReward> rewards) 
        {
            var coinReward = rewards.Find(x => x.type == SoftCurrencyType.Coins);
            coinsAfterConvert = coinReward.count;
        }

        public override void SendRewardsData(RewardsData rewardsData)
        {
            this.rewardsData = rewardsData;
        }

        public override System.Collections.IEnumerator FinishLevelRoutine()
        {
            // The window is filled from rewardsData, so SendRewardsData has to run before this
            // routine.
            var win = UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
            win.SetData(rewardsData.rewards, rewardsData.levelNum, rewardsData.bonus1Count, rewardsData.bonus2Count, rewardsData.timerSession);
            win.OpenWindow();
            
            yield break;
        }

        public override System.Collections.IEnumerator NoMovesRoutine() 
        {
            var win = UIMainController.Instance.GetWindow("OutOfMoves");
            win.OpenWindow();
            
            yield break;
        }

        public override System.Collections.IEnumerator NoTimeRoutine() 
        {
            var win = UIMainController.Instance.GetWindow("TimeUp");
            win.OpenWindow();
            yield break;
        }

        #region ITryAgainHandler
        
        public bool CanShow()
        {
            return true;
        }

        public void Exit(System.Action tryAgain, System.Action exit)
        {
            // Only the try-again callback runs, and only when it is non-null. The exit callback is
            // left uninvoked.
            tryAgain?.Invoke();
        }
        
        #endregion
    }
}
