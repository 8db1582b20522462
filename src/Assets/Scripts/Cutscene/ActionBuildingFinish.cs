/*
 * Completes a building's timed construction at once: the building finishes its timer, switches its
 * game object to the progress skin, and all storage is saved. Start does this and then finishes
 * immediately. ForceFinish repeats the same steps after the base force-finish, so a skipped action
 * leaves the building in the same state as a normal run.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;
using Assets.Scripts.Core;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Делает все шаги неготового проекта и завершеного
    /// </summary>
    class ActionBuildingFinish : ActionBuildingBase
    {
        public string ProgressSkin;

        public ActionBuildingFinish()
        {
        }

        public override void Start()
        {
            base.Start();
            FinishTimedBuild();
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
            FinishTimedBuild();
        }

        private void FinishTimedBuild()
        {
            // A missing building is skipped without logging, and in that case nothing is saved.
            var building = Building;
            if (building != null)
            {
                building.FinishTimedBuild();
                building.UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
                MonoSingleton<StorageController>.Instance.SaveAll();
            }
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            var name = string.Empty;
            var value = string.Empty;
            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    // Each element is followed by one Read to reach its text, so an element with
                    // no text gives an empty value; for donotwaitforfinish, Convert.ToBoolean then
                    // throws, the catch logs it, and ReadXml returns false.
                    if (subtree.NodeType != XmlNodeType.Element) continue;
                    name = subtree.Name;
                    subtree.Read();
                    value = subtree.Value;
                    switch (name)
                    {
                        case "building": BuildingName = value;
                            break;
                        case "step": ProgressSkin = value;
                            break;
                        // Only "true" or "false" in any letter case converts; any other text
                        // throws and aborts the whole parse.
                        case "donotwaitforfinish": DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}", name, value);
            }
            return false;
        }
    }
}
