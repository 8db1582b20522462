/*
 * Swaps the image of one object in the character dialogue window for a sprite named in the XML,
 * then finishes immediately. The object name, sprite name and sprite type are read from XML. The
 * dialogue window looks up or creates the named object and resolves the sprite from its own list
 * or from an asset bundle.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionChangeDialogueSprite : ActionBase
    {
        public string dialogueObjectName;
        public string spriteName;
        public DialogueGameObjectSpriteType spriteType;
        /// <summary>
        /// Passed to the window to control the exclamation mark; ReadXml sets no value for it, so
        /// after parsing it keeps the default false.
        /// </summary>
        public bool showExplPoint;

        private UICharacterDialogueWindow _dialogueWindow;
        public ActionChangeDialogueSprite()
        {
        }

        public override void Start()
        {
            base.Start();
            _dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            // The action finishes in the same call, so the next action starts as soon as the
            // change has been applied.
            _dialogueWindow.ChangeDialogueSprite(this.dialogueObjectName, spriteType, spriteName,showExplPoint);
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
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
                        case "dialogueobjectname": dialogueObjectName = value;
                            break;
                        case "spritename": spriteName = value;
                            break;
                        case "spritetype":
                            // Matching ignores case, so spritetype text in any letter case picks
                            // the same member. A name that is not in the enum throws, and ReadXml
                            // returns false.
                            spriteType = (DialogueGameObjectSpriteType) Enum.Parse(typeof(DialogueGameObjectSpriteType), value, true);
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
