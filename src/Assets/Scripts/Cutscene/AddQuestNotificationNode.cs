/*
 * Holds a quest name, a duration and an animation type from the xml and copies them, with the wait
 * flag, into a new ActionAddQuestNotification.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionAddQuestNotification: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.QUESTS)]
    internal class AddQuestNotificationNode : ActionNode
    {
        [XmlElement("name")]
        public string questName;

        [XmlElement("duration")]
        public float duration;

        /// <summary>
        /// Uses ActionAddQuestNotification's own AnimationType enum, so the value is passed to the
        /// action without conversion.
        /// </summary>
        [XmlElement("animationtype")]
        public ActionAddQuestNotification.AnimationType animationType;

        [XmlAttribute("type")]
        public override string Type
        {
            // The xml type attribute must equal this string exactly for ActionStage.CreateNode to
            // build this node.
            get { return "addquestnotification"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionAddQuestNotification()
            {
                newQuestName = questName,
                duration = duration,
                animationType = animationType,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
