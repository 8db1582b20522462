/*
 * Condition that records the booster's count when Wait starts and finishes once the count drops
 * below it: starting at 3, a drop to 2 finishes.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public class FUEWaitUntilBoosterWasteStepData : FUECondition
    {
        [SerializeField]
        public BoosterType boosterType;
        
        public override IEnumerator Wait()
        {
            isFinished = false;
            var started = MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType);

            yield return new WaitUntil(() => MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType) < started);
            isFinished = true;
        }
    }
}
