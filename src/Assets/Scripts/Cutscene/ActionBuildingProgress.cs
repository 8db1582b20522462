/*
 * Advances a building to a named construction step through the location manager, taking the
 * building name and the step from XML. Start first sends a tutorial analytics event, then advances
 * the step and finishes at once. ForceFinish advances the step without sending analytics, so the
 * event is reported only on a normal run.
 */
using System;
using System.Xml;
using RanchoBlastAnalytics;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Данный экшн переводит строительство используя метод ProgressBuilding
    /// </summary>
    class ActionBuildingProgress : ActionBuildingBase
    {
        /// <summary>
        /// Filled from the "step" element and passed unchanged to ProgressBuilding; it stays null
        /// when that element is absent.
        /// </summary>
        public string ProgressSkin;

        public ActionBuildingProgress()
        {
        }

        public override void Start()
        {
            base.Start();
            SendAnalytics();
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
            // The building is looked up by name inside ProgressBuilding, not through the Building
            // property used by the other building actions.
            GameController.Instance.Locations.ProgressBuilding(BuildingName, ProgressSkin);
        }

        private void SendAnalytics()
        {
            // Nothing is sent when no analytics controller exists. Only the building named
            // L1_Bridge reports customization_start; every other building sends nothing.
            if (MonoSingleton<RanchoBlastAnalyticsController>.HasInstance)
            {
                if (BuildingName == "L1_Bridge")
                {
                    MonoSingleton<RanchoBlastAnalyticsController>
                        .Instance.TrackTutorialSequenceEventNEW("customization_start");
                }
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
