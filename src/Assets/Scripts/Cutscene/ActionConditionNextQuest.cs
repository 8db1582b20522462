/*
 * Condition that holds while a quest with the given id is among the quests available on the
 * current day of the current chapter. Update rebuilds the state on every call from the quest
 * system, so it follows changes to that day's quest list. ReadXml reads only the "nextquestname"
 * element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Quests;
using DG.Tweening;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
    class ActionConditionNextQuest : ActionConditionBase
    {
        public string NextQuestName;
        public bool isComplete;

        public ActionConditionNextQuest() : base() {}

        public override void Update()
        {
            List<Assets.Scripts.Quests.Quest> availableQuests = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().GetCurrentDay().GetAvailableQuests();

            // Only a matching id leaves the state true; an empty list leaves it false.
            _state = false;
            // Compares against Quest.Id; for example, available ids "a" and "b" with NextQuestName
            // "b" set the state on the second item and stop the scan.
            foreach (Quest q in availableQuests)
            {
                if (q.Id == NextQuestName)
                {
                    _state = true;
                    break;
                }
            }
        }

        public override bool ReadXml(XmlReader subtree, ActionStage parent)
        {
            base.ReadXml(subtree, parent);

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
                        // Other elements are skipped, and a read error is logged and makes ReadXml
                        // return false.
                        case "nextquestname":
                            NextQuestName = value;
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
            return false;
        }
    }
}
