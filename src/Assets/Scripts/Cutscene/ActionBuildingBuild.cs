using Assets.Scripts.Core;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Builds a building for the quest and saves. A quest with a duration starts its timer on the
    /// building (the building is done when the timer runs out or is sped up); else it is built at
    /// once. A skipped step builds it too.
    /// </summary>
    class ActionBuildingBuild : ActionBuildingBase
    {
        public override void Start()
        {
            base.Start();
            Build();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            Build();
        }

        private void Build()
        {
            var building = Building;
            if (building == null)
                return;
            if (ParentQuest != null && ParentQuest.Duration > 0 && ParentQuest.Status != Quest.State.Complete)
            {
                ParentQuest.TimedBuilding = BuildingName;
                ParentQuest.StartTimer();
            }
            else
            {
                building.Build();
            }
            MonoSingleton<StorageController>.Instance.SaveAll();
        }
    }
}
