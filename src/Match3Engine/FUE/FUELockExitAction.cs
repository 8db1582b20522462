/*
 * Step with no data and no visuals: PlayAction ends at once, and the step lasts for the configured
 * timed condition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.FUE
{
    public class FUELockExitAction : FUEAction
    {
        [SerializeField]
        protected FUEWaitForSecondsCondition condition;

        public override FUEBaseStepData GetActionData()
        {
            return null;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }

        public override IEnumerator PlayAction()
        {
            yield break;
        }

        /// <summary>
        /// Unlike the base setup, slot colliders are switched on, so the board stays playable while
        /// hints and HUD buttons stay off.
        /// </summary>
        public override void SetSceneBeforAction()
        {
            SetAllColliders(true);
            SessionAssistant.main.showHint = false;
            HUDController.DisableButtons();
        }
    }
}
