/*
 * Opens the CharacterDialogue window in cutscene mode when the stage starts this step, then checks
 * the window each frame and finishes once it is fully open. ReadXml reads only the
 * donotwaitforfinish element.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Opens the cutscene dialogue window (the counterpart of ActionHideCutScene) and ends once
    /// the window is fully open. A skipped step opens nothing.
    /// </summary>
    internal class ActionShowCutScene : ActionBase
    {
        private UICharacterDialogueWindow _dialogueWindow;

        public override void Start()
        {
            base.Start();
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.OpenCutScene();
        }

        public override void Update()
        {
            // The stage calls this only for actions it has started and not completed, so Start has
            // already set _dialogueWindow.
            if (_dialogueWindow.IsWindowCompletelyOpen())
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
                        continue;
                    key = subtree.Name;
                    subtree.Read();
                    value = subtree.Value;
                    // Elements with any other name are read and ignored. A donotwaitforfinish text
                    // other than true or false throws, and ReadXml then returns false.
                    if (key == "donotwaitforfinish")
                        DoNotWaitForFinish = Convert.ToBoolean(value);
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}", key, value);
            }
            return false;
        }
    }
}
