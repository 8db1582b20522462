/*
 * Condition whose Wait coroutine ends on its first step without yielding any value.
 */
using System.Collections;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public class FUEEmptyCondition : FUECondition
    {
        public override IEnumerator Wait()
        {
            yield break;
        }
    }
}
