/*
 * Hides the blackout screen of the GameUI window and keeps the action running until that screen's
 * GameObject has become inactive. Start caches the screen and calls Hide, Update checks activeSelf
 * each frame, and ReadXml reads only the donotwaitforfinish setting.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    internal class ActionHideBlackoutScreen : ActionBase
    {
        #region Private fields

        private UIBlackoutScreen _blackoutScreen;

        #endregion

        #region Methods

        public override void Start()
        {
            base.Start();
            _blackoutScreen = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").blackoutScreen;
            _blackoutScreen.Hide();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            // Update depends on Start having cached the screen; the action ends on the first frame
            // the object is inactive, which is the first Update if Hide deactivates it at once.
            if (!_blackoutScreen.gameObject.activeSelf)
            {
                Finish();
            }
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            string key = string.Empty, value = string.Empty;
            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    key = subtree.Name;
                    subtree.Read();
                    value = subtree.Value;
                    switch (key)
                    {
                        // Any other element name falls through the switch and is ignored.
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}",key,value);
            }
            return false;
        }

        #endregion
    }
}
