/*
 * Carries two show-character flags and a clouds string from XML into a new ActionChapterReward,
 * together with the inherited wait flag, each time GetAction is called.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionChapterReward: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.QUESTS)]
    public class ChapterRewardNode : ActionNode
    {
        [XmlElement("showcharacter1")]
        public bool showCharacter1;

        [XmlElement("showcharacter2")]
        public bool showCharacter2;

        /// <summary>
        /// Kept as plain text and handed to the action unchanged; nothing here checks its contents.
        /// </summary>
        [XmlElement("clouds")]
        public string clouds;

        /// <summary>
        /// Constant tag for the chapter reward node; the setter ignores its value.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "chapterreward"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionChapterReward()
            {
                showCharacter1 = showCharacter1,
                showCharacter2 = showCharacter2,
                clouds = clouds,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
