/*
 * Puts one line of dialogue into the CharacterDialogue window and finishes in the same Start call,
 * so the stage moves on at once. ReadXml fills the speaker, text key, name position and both flags
 * from the action's child elements, matched by element name in any order.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Shows one dialogue line (speaker, localization key, name plate) in the cutscene window,
    /// opening the dialogue panel first if needed, and ends at once; a following pause waits for
    /// the player. A skipped line shows nothing.
    /// </summary>
    internal class ActionShowText : ActionBase
    {
        public string Character;
        public string TextKey;
        public DialogueNamePosition NamePosition;
        public bool TrackFinish;

        public override void Start()
        {
            base.Start();
            UICharacterDialogueWindow dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            // The dialogue panel is opened only when it is hidden, so a panel that is already
            // shown is not opened a second time for a following line.
            if (!dialogueWindow.IsDialoguePanelShown)
            {
                dialogueWindow.ShowDialoguePanel();
            }
            // TrackFinish is handed to the window unchanged; this action does not wait on it and
            // finishes right after.
            dialogueWindow.ShowDialogText(Character, TextKey, NamePosition, TrackFinish);
            Finish();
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
                    switch (key)
                    {
                        case "character":
                            Character = value;
                            break;
                        case "textkey":
                            TextKey = value;
                            break;
                        case "nameposition":
                            // The name is matched ignoring case. A name that matches no
                            // DialogueNamePosition member throws, and ReadXml logs the element and
                            // its text and returns false.
                            NamePosition = (DialogueNamePosition)Enum.Parse(typeof(DialogueNamePosition), value, true);
                            break;
                        case "trackfinish":
                            TrackFinish = Convert.ToBoolean(value);
                            break;
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                // Elements with unknown names are skipped, so extra elements in the xml do not
                // make loading fail.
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
