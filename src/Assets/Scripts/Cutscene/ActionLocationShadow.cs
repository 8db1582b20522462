/*
 * Sets the shadow side of a named location through GameController's Locations and does nothing
 * when the name is empty. Start applies it and finishes at once; ForceFinish applies it after the
 * base forced finish.
 */
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionLocationShadow : ActionBase
    {
        #region Public fields
        
        public string locationName;
        [HideInInspector]
        public bool side;

        #endregion

        #region Methods

        public override void Start()
        {
            base.Start();
            ChangeLocationShadow();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            ChangeLocationShadow();
        }
        
        private void ChangeLocationShadow()
        {
            if (!string.IsNullOrEmpty(locationName))
            {
                GameController.Instance.Locations.ChangeLocationShadow(locationName, side);
            }
        }

        #endregion
    }
}
