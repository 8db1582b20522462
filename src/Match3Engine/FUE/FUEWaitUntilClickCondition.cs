/*
 * Condition that finishes when the in-progress popup closes or after time seconds, default 20, of
 * accumulated frame time, whichever comes first; isFinished is set true in both cases.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public class FUEWaitUntilClickCondition : FUECondition
    {
        [SerializeField]
        protected float time = 20;
        
        public override IEnumerator Wait()
        {
            isFinished = false;
            var popup = FUEController.fueInProgress.popup;
            popup.onClose += () => { isFinished = true; };
            var currentTime = 0f;
            yield return new WaitUntil(() =>
            {
                currentTime += Time.deltaTime;
                return currentTime >= time || isFinished;
            });
            isFinished = true;
        }
    }
}
