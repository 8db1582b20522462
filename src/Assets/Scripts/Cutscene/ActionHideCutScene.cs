/*
 * Ends a cutscene by hiding the dialogue bubble and cutscene view of the CharacterDialogue window
 * and releasing the camera, then waits for that window to reach the Closed state. Finish refreshes
 * the quest count notification and shows the default panel of the GameUI window. ForceFinish runs
 * both steps at once instead of waiting.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    internal class ActionHideCutScene : ActionBase
    {
        #region Private fields

        private UICharacterDialogueWindow _dialogueWindow;

        #endregion

        #region Methods

        public override void Start()
        {
            base.Start();
            HideCutScene();
        }

        public override void Finish()
        {
            ShowGameUIDefaultPanel();
            base.Finish();
        }

        public override void ForceFinish()
        {
            // Runs both halves directly after the base forced finish, so the camera and game UI
            // are reset without waiting for the Closed state.
            base.ForceFinish();
            HideCutScene();
            ShowGameUIDefaultPanel();
        }

        public override void Update()
        {
            // _dialogueWindow is cached by HideCutScene, so Update depends on Start having run
            // first.
            if (_dialogueWindow.CurrentWindowState == UIBaseWindow.WindowState.Closed)
            {
                Finish();
            }
        }

        private void HideCutScene()
        {
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.DialogueBubble.Hide();
            _dialogueWindow.HideCutScene();
            // Resets the camera's target transform and clears IsFreezed; if there is no
            // CameraController, the error is logged and the dialogue window is still hidden.
            var instance = CameraController.Instance;
            if (instance != null)
            {
                instance.ResetTargetTransform();
                instance.IsFreezed = false;
            }
            else
            {
                Debug.LogError("[ActionHideCutScene.HideCutScene] CameraController.Instance is null!");
            }
        }

        private void ShowGameUIDefaultPanel()
        {
            var gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            var questCountNotification = gameUI.questCountNotification;
            questCountNotification.UpdateCount();
            gameUI.ShowDefaultPanel();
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
                // Unlike the other actions here, this logs the reader's current node name and
                // value rather than the last stored key and value.
                Debug.LogErrorFormat("{0} {1}", subtree.Name, subtree.Value);
            }
            return false;
        }

        #endregion
    }
}
