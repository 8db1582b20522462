/*
 * Abstract base for quest packs read from XML: subclasses implement ReadXml and ReadQuests and
 * pass each parsed quest to AddQuest. AddQuest stores the quest by Id and files it into a
 * QuestGroup keyed by its GroupId. Create<T> builds a pack and hands it the reader. The query
 * methods filter quests by Status, or groups by whether GetAvalailableQuest returns a quest.
 * Update forwards updates only to quests in the Building state, and RunZeroQuests starts Available
 * quests marked Autostart.
 */
using System;
using System.Linq;
using Facebook.Unity;
using System.Xml;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using DG.Tweening;
using RanchoBlastAnalytics;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.Quests
{
    public abstract class BaseQuestPack
    {
        public string Id;
        public string Title;

        /// <summary>
        /// Keyed by quest Id; Dictionary.Add throws on a repeated Id, so every quest in a pack
        /// needs a distinct Id.
        /// </summary>
        public Dictionary<string, Quest> Quests = new Dictionary<string, Quest>();
        /// <summary>
        /// Keyed by group id; AddQuest creates a group the first time one of its quests is added.
        /// </summary>
        public Dictionary<string, QuestGroup> QuestGroups = new Dictionary<string, QuestGroup>();

        protected BaseQuestPack()
        {

        }

        public abstract void ReadXml(XmlReader reader);

        /// <summary>
        /// The reader is parsed before the pack is returned, so callers get a fully populated pack
        /// or the exception ReadXml throws.
        /// </summary>
        public static T Create<T>(XmlReader reader) where T : BaseQuestPack, new()
        {
            var pack = new T();
            pack.ReadXml(reader);
            return pack;
        }

        /// <summary>
        /// Default text id is the string Id; Day overrides it with its own numeric id.
        /// </summary>
        public virtual string GetTextId()
        {
            return Id;
        }

        public abstract void ReadQuests(XmlReader reader);

        public List<Quest> GetAvailableQuests()
        {
            var availableQuests = new List<Quest>();

            foreach (var quest in Quests.Values)
            {
                // Building counts as available, so quests still under construction stay in this
                // list alongside ones not yet started.
                if (quest.Status == Quest.State.Available || quest.Status == Quest.State.Building)
                {
                    availableQuests.Add(quest);
                }
            }

            return availableQuests;
        }

        public virtual List<QuestGroup> GetAvailableQuestGroups()
        {
            var availableQuests = new List<QuestGroup>();

            foreach (var questGroup in QuestGroups.Values)
            {
                // A group counts as available while it still yields a quest;
                // GetCompletedQuestGroups applies the opposite test.
                if (questGroup.GetAvalailableQuest() != null)
                {
                    availableQuests.Add(questGroup);
                }
            }
            return availableQuests;
        }

        public List<Quest> GetCompletedQuests()
        {
            var completedQuests = new List<Quest>();

            foreach (var quest in Quests.Values)
            {
                if (quest.Status == Quest.State.Complete)
                {
                    completedQuests.Add(quest);
                }
            }

            return completedQuests;
        }

        public List<QuestGroup> GetCompletedQuestGroups()
        {
            var completedQuestGroups = new List<QuestGroup>();

            foreach (var questGroup in QuestGroups.Values)
            {
                if (questGroup.GetAvalailableQuest() == null)
                {
                    completedQuestGroups.Add(questGroup);
                }
            }

            return completedQuestGroups;
        }

        /// <summary> Принудительно запускает квесты, требующие запуска сразу без запуска самого эвента </summary>
        public void RunZeroQuests()
        {
            foreach (var quest in Quests.Values)
            {
                // Only Available quests flagged Autostart are started; quests already started or
                // complete are skipped, so repeat calls do not restart them.
                if (quest.Status == Quest.State.Available
                    && quest.Autostart)
                    quest.Start();
            }
        }

        public void Update()
        {
            foreach (KeyValuePair<string, Quest> keyValuePair in Quests)
            {
                if (keyValuePair.Value.Status == Quest.State.Building)
                {
                    keyValuePair.Value.Update();
                }
            }
        }

        public int GetTotalQuestsCount()
        {
            return Quests.Count;
        }

        public int GetCompletedQuestsCount()
        {
            return Quests.Count(x => x.Value.Status == Quest.State.Complete);
        }

        protected void AddQuest(Quest quest)
        {
            // Adding to Quests first means a duplicate Id throws before any group is created or
            // changed.
            Quests.Add(quest.Id, quest);

            var groupId = quest.GroupId;

            if (!this.QuestGroups.ContainsKey(groupId))
            {
                this.QuestGroups.Add(groupId, new QuestGroup(groupId));
            }

            this.QuestGroups[groupId].AddQuest(quest);
        }
    }


   
}
