/*
 * Moves a building straight to its final look by calling the location manager's last-skin progress
 * with the building name, then finishes at once. ForceFinish runs the same step, so skipping gives
 * the same end state, and this class reads no XML fields of its own.
 */
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Данный экшн переводит строительство в финальный вид используя метод ProgressLastSkinBuilding
    /// </summary>
    class ActionBuildingProgressLastSkin : ActionBuildingBase
    {
        public ActionBuildingProgressLastSkin()
        {
        }

        public override void Start()
        {
            base.Start();
            StepProgress();
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }
        public override void Update()
        {

        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            StepProgress();
        }

        private void StepProgress()
        {
            GameController.Instance.Locations.ProgressLastSkinBuilding(BuildingName);
        }
    }
}
