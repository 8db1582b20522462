/*
 * Hides the character dialogue bubble and panel, then finishes once the dialogue window's
 * animation has stopped. Start fetches the "CharacterDialogue" window and keeps it for Update,
 * which polls its animation each frame. ForceFinish completes without waiting and hides the bubble
 * and panel only if the window is fully open.
 */
using System.Xml;
using System;
using UnityEngine;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    class ActionHideText : ActionBase
    {
        UICharacterDialogueWindow _dialogueWindow;

        public ActionHideText() : base() { }

        public override void Start()
        {
            base.Start();

            //get info window
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.DialogueBubble.Hide();
            _dialogueWindow.HideDialoguePanel(false);
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();

            // Fetched again here because ForceFinish can run without Start having assigned the
            // field.
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");

            if (_dialogueWindow.IsWindowCompletelyOpen())
            {
                _dialogueWindow.DialogueBubble.Hide();
                _dialogueWindow.HideDialoguePanel(false);
            }
        }

        /// <summary>
        /// Relies on Start having assigned _dialogueWindow.
        /// </summary>
        public override void Update()
        {
            //wait while animation bubble or play text
            if (!_dialogueWindow.dialogueAnimation.IsAnimationPlaying())
            {
                Finish();
            }
        }

        bool IsDialogueWindowOpened()
        {
            return _dialogueWindow.IsWindowVisible();
        }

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
                        // Only "donotwaitforfinish" is read, and other elements are skipped.
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                // Logs the reader's current node, not the last matched name and value.
                Debug.LogErrorFormat("{0} {1}", subtree.Name, subtree.Value);
            }
            return false;
        }
    }
}
