/*
 * Condition that finishes once the session move counter has dropped by movesCount since Wait
 * began, and it sets isFinished when done.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public class FUEWaitUntilMoveCondition : FUECondition
    {
        [SerializeField]
        protected int movesCount = 1;

        public override IEnumerator Wait()
        {
            isFinished = false;

            int startMovesCount = SessionAssistant.MovesCount;

            // The counter counts down, e.g. start 20 and movesCount 1 end the wait when MovesCount
            // reaches 19.
            yield return new WaitWhile(() => (startMovesCount - SessionAssistant.MovesCount) < movesCount);
            isFinished = true;
        }
    }
}
