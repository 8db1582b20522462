/*
 * Condition that finishes after time seconds of scaled game time.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public class FUEWaitForSecondsCondition : FUECondition
    {
        public float time;

        public override IEnumerator Wait()
        {
            yield return new WaitForSeconds(time);
        }
    }
}
