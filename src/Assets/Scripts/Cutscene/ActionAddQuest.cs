/*
 * Holds the name of a quest to add, read from the "name" element of its XML. Start and Finish only
 * defer to the base action. ForceFinish resets the camera's target transform, when a camera
 * controller exists, and then runs Start.
 */
using System.Xml;
using System;
using UnityEngine;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Core;

namespace Assets.Scripts.Cutscene
{
    class ActionAddQuest : ActionBase {

        public string newQuestName = string.Empty;

        public ActionAddQuest() : base() { }

        public override void Start()
        {
            base.Start();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            if (CameraController.Instance != null) {
                CameraController.Instance.ResetTargetTransform();
            }
            //execute action
            Start();
        }

        public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);

            string name = string.Empty;
            string value = string.Empty;
            try
            {
                subtree.MoveToContent();
                // Each element's text follows the element node, so the inner Read moves onto it
                // before Value is taken; only "name" is stored.
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;

                    name = subtree.Name;
                    subtree.Read();
                    value = subtree.Value;

                    switch (name)
                    {
                        case "name":
                            newQuestName = value;
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                // Logs the element name and value reached when the exception occurred, and then
                // the method returns false.
                Debug.LogErrorFormat("{0} {1}", name, value);
            }
            return false;
        }
    }
}
