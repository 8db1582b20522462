/*
 * Reads a quest name from the xml name element and builds an ActionAddQuest that receives it in
 * its newQuestName field.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionAddQuest: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.QUESTS)]
    public class AddQuestNode : ActionNode
    {
        [XmlElement("name")]
        public string questName;

        [XmlAttribute("type")]
        public override string Type
        {
            get { return "addquest"; }
            protected set { }
        }

        /// <summary>
        /// Each call creates a new action, so every stage built from this node gets its own copy.
        /// </summary>
        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionAddQuest()
            {
                newQuestName = questName,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
