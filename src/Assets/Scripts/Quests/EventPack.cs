/*
 * A quest pack gated by conditions. ReadXml takes the pack id from the root element and parses
 * quests from each quests element. The pack reports available quest groups, and auto-starts
 * quests, only while every ConditionNode in Conditions reports true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Assets.Scripts.Quests
{
    public class EventPack : BaseQuestPack
    {
        // Список условий для открытия дополнительных квестов.
        public List<ConditionNode> Conditions = new List<ConditionNode>();

        public EventPack()
        {

        }

        public override void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();

            // GetAttribute returns null when the root has no id attribute, leaving Id null.
            Id = reader.GetAttribute("id");

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "quests":
                            // The subtree reader confines ReadQuests to this quests element, so
                            // ReadToFollowing cannot pick up quest elements outside it.
                            var questSubtreeReader = reader.ReadSubtree();
                            ReadQuests(questSubtreeReader);
                            break;
                    }
                }
            }
        }

        public override void ReadQuests(XmlReader reader)
        {
            while (reader.ReadToFollowing("quest"))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    var q = Quest.ReadXml(reader.ReadSubtree(), this);

                    if (q != null)
                    {
                        AddQuest(q);
                    }
                }
            }
        }

        public override List<QuestGroup> GetAvailableQuestGroups()
        {
            // A locked pack yields an empty list rather than the base result, hiding all its
            // groups.
            return IsEventPackUnlocked() ? base.GetAvailableQuestGroups() : new List<QuestGroup>(0);
        }

        /// <summary> Метод опроса условий для открытия эвент пака </summary>
        public bool IsEventPackUnlocked()
        {
            // Each condition is updated before its state is read, so the check uses fresh values;
            // All is true on an empty list, so a pack with no conditions is always unlocked.
            Conditions.ForEach(x => { x.Update(); });
            return Conditions.All(x => x.GetState());
        }

        /// <summary> Принудительно запускает квесты, требующие запуска сразу без запуска самого эвента </summary>
        public void TryRunEventPack()
        {
            // Nothing runs while ActionManager reports an action running, even if the pack is
            // unlocked.
            if (IsEventPackUnlocked()
                && !ActionManager.Instance.IsRunning)
                RunZeroQuests();
        }

    }
    
}
