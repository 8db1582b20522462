/*
 * Turns a character's MainCharacterAI on or off by name and finishes inside Start. A missing
 * character or missing AI is logged, and the action finishes without changing anything. When
 * enabling, the AI's default actions are loaded after Enable(true). ReadXml reads the character
 * and enable settings, and ForceFinish applies the same change before the base forced finish.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    internal class ActionIdleEnable : ActionBase
    {
        #region Public fields

        public string Character;
        public bool enable;
        
        #endregion

        #region Methods

        public override void Start()
        {
            base.Start();
            CharacterSystem.BaseCharacter character = GameController.Instance.GetCharacterByName(Character);
            if (character == null)
            {
                Debug.LogErrorFormat("ActionIdleEnable: do not found character by name. Name {0}", Character);
                Finish();
                return;
            }
            MainCharacterAI ai = character.CharacterAI;
            if (ai == null)
            {
                Debug.LogErrorFormat("ActionIdleEnable: do not found MainCharacterAI Script on object. Name {0}",Character);
                Finish();
                return;
            }
            ai.Enable(enable);
            if (enable)
            {
                // Only the enabling path loads the defaults; when disabling, Enable(false) is the
                // only call made.
                ai.LoadDefaultActions();
            }
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            // Start runs before the base forced finish, so a skipped action still leaves the AI in
            // the requested state.
            Start();
            base.ForceFinish();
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
                        case "character":
                            Character = value;
                            break;
                        case "enable":
                            // Convert.ToBoolean accepts only true or false text, in any letter
                            // case; anything else throws into the catch below.
                            enable = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // A failed parse clears the name, so a later Start finds no character, logs it and
                // finishes.
                Character = string.Empty;
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}",key,value);
            }
            return false;
        }

        #endregion
    }
}
