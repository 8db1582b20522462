/*
 * Removes a named character from the scene through GameController both when the stage runs this
 * step and when it skips it, and reads its settings from the action's child elements. Start
 * removes the character and finishes in the same call, so the stage does not need to poll it.
 * ReadXml fills characterName before the stage ever starts the action.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Takes a named character off the scene (the counterpart of ActionAddCharacter) and finishes
    /// in the same Start; a skipped step removes it too, so later steps do not find it.
    /// </summary>
    public class ActionRemoveCharacter : ActionBase
    {
        /// <summary>
        /// Set from the charactername element; it stays null when the xml has none, and that null
        /// is passed to RemoveCharacterFromScene as is.
        /// </summary>
        public string characterName;

        public override void Start()
        {
            base.Start();
            MonoSingleton<GameController>.Instance.RemoveCharacterFromScene(characterName);
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            MonoSingleton<GameController>.Instance.RemoveCharacterFromScene(characterName);
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            // Declared outside the try so that the catch can log which element and text failed.
            string key = string.Empty, value = string.Empty;
            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;
                    key = subtree.Name;
                    // Steps from the element to its content, so value is the text of an element
                    // like <charactername>X</charactername>.
                    subtree.Read();
                    value = subtree.Value;
                    switch (key)
                    {
                        case "charactername":
                            characterName = value;
                            break;
                        case "donotwaitforfinish":
                            // Convert.ToBoolean accepts only "true" or "false" in any letter case.
                            // Other text throws, the catch makes ReadXml return false, and
                            // ActionStage.ReadXML then leaves the action out.
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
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
