/*
 * Changes which named action stages a character's MainCharacterAI runs, then finishes inside the
 * same Start call. Start adds every stage in ToAdd and removes every stage in ToRemove. ReadXml
 * fills these lists from repeated add and remove elements, and ForceFinish applies the same
 * changes again through Start.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    internal class ActionIdleAnimations : ActionBase
    {
        #region Public fields

        public string Character;

        /// <summary>
        /// Stage names passed to AddActionStage with false as the second argument, in list order;
        /// duplicates are kept.
        /// </summary>
        public List<string> ToAdd = new List<string>();
        public List<string> ToRemove = new List<string>();

        #endregion

        #region Private fields

        private float _endTime;

        #endregion

        #region Methods

        public override void Start()
        {
            base.Start();
            // Forced to true whatever the data says, because the work is done and Finish is called
            // inside Start.
            DoNotWaitForFinish = true;
            MainCharacterAI ai = GameController.Instance.GetCharacterByName(Character).CharacterAI;
            foreach (string add in ToAdd)
                ai.AddActionStage(add, false);
            // Removals run after all additions, so a name in both lists is added and then removed.
            foreach (string remove in ToRemove)
                ai.RemoveActionsStage(remove);
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
            
        }

        public override void ForceFinish()
        {
            // Calls Start after the base forced finish, so the stage changes are still applied
            // when the action is skipped.
            base.ForceFinish();
            Start();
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
                        // Each add or remove element appends one name, so one action can list
                        // several.
                        case "add":
                            ToAdd.Add(value);
                            break;
                        case "remove":
                            ToRemove.Add(value);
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
