/*
 * Reads a dialogue animation step from XML and, when run, asks the CharacterDialogue window to
 * play it on the named dialogue object. Each Update then polls that window until the object's
 * animation stops. ReadXml fills the fields from child elements, and Start uses them. With
 * DoNotWaitForFinish set, the base Start puts the action in RunningDetached, so the stage does not
 * wait for it.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Plays a show/hide/active/passive action on a dialogue character and ends when its move is
    /// over. A skipped step plays nothing.
    /// </summary>
    internal class ActionDialogueAnimation : ActionBase
    {
        public string DialogueObjectName;
        public DialogueObjectActionType ActionType;
        public string ActionValue = string.Empty;

        private UICharacterDialogueWindow _dialogueWindow;

        public override void Start()
        {
            base.Start();
            // The window is looked up on each Start and kept for Update, so Update must not run
            // before Start.
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.PlayDialogueAnimation(DialogueObjectName, ActionType, ActionValue);
        }

        public override void Update()
        {
            // Finishes on the first Update in which the window reports nothing playing for this
            // object, including an animation that never began.
            if (!_dialogueWindow.IsAnimationPlaying(DialogueObjectName))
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
                    // Steps from the start tag onto the text inside it, so each setting is taken
                    // as its element's inner text.
                    subtree.Read();
                    value = subtree.Value;
                    switch (key)
                    {
                        case "dialogueobjectname":
                            DialogueObjectName = value;
                            break;
                        case "actiontype":
                            // The match ignores case, and an unknown name throws, so ReadXml
                            // returns false.
                            ActionType = (DialogueObjectActionType)Enum.Parse(typeof(DialogueObjectActionType), value, true);
                            break;
                        case "actionvalue":
                            ActionValue = value;
                            break;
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
                // Logs the last key and value read, naming the element that failed; fields set
                // before it keep their values.
                Debug.LogErrorFormat("{0} {1}", key, value);
            }
            return false;
        }
    }
}
