/*
 * Shows an on-screen notification for a named quest and refreshes the quest counter in the game
 * UI, finishing in the same call. ShowNotification looks the quest up in the quest system and does
 * nothing if no quest has that name. ReadXml sets the quest name, the display duration and the
 * slide direction. ForceFinish resets the camera target and then runs Start, so a forced finish
 * still shows the notification.
 */
using System;
using System.Xml;
using UnityEngine;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Core;

namespace Assets.Scripts.Cutscene
{
    class ActionAddQuestNotification : ActionBase
    {
        /// <summary>
        /// Slide direction of the notification: Right is passed to ShowNotification as true, and
        /// Left as false.
        /// </summary>
        public enum AnimationType
        {
            Left,
            Right
        }
        #region properties
        public string newQuestName = string.Empty;
        public float duration;
        public AnimationType animationType;
        #endregion

        #region privates
        /// <summary>
        /// Holds the game window's questNotification once ShowNotification has found the quest.
        /// </summary>
        private UIQuestNotification _questNotification;
        #endregion

        #region mono
        public ActionAddQuestNotification() : base() { }

        public override void Start()
        {
            base.Start();
            ShowNotification();
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            if(CameraController.Instance != null) {
                CameraController.Instance.ResetTargetTransform();
            }
            //execute action
            Start();
        }
        #endregion

        #region main logic
        private void ShowNotification()
        {
            var gameWindow   = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            var quest        = MonoSingleton<Assets.Scripts.Quests.QuestSystem>.Instance.GetQuestByName(newQuestName);
            if (quest == null)
            {
                return;
            }
            _questNotification = gameWindow.questNotification;
            _questNotification.ShowNotification(quest, duration, animationType == AnimationType.Right);
            UIQuestCountNotification questCount = gameWindow.questCountNotification;
            // The counter is refreshed only when the quest was found.
            questCount.UpdateCount();
        }
        #endregion

        public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);

            string name = string.Empty;
            string value = string.Empty;
            try
            {
                subtree.MoveToContent();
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
                        case "duration":
                            // Parsed with the invariant culture, so "2.5" reads as two and a half
                            // in any locale.
                            duration = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "animationtype":
                            // Parsing ignores case, so "right" and "RIGHT" both give Right; an
                            // unknown name throws, and ReadXml returns false.
                            animationType = (AnimationType)Enum.Parse(typeof(AnimationType), value, true);
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogErrorFormat("{0} {1}", name, value);
            }
            return false;
        }
    }
}
