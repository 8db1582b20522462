/*
 * Holds one flag read from XML and passes it, along with the wait flag, to a new ActionOpenJournal
 * on each GetAction call.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionOpenJournal: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.OTHER)]
    public class OpenJournalNode : ActionNode
    {
        /// <summary>
        /// XML names are case-sensitive, so this element must be spelled openJournal, unlike the
        /// lowercase names used elsewhere.
        /// </summary>
        [XmlElement("openJournal")]
        public bool openJournal;

        /// <summary>
        /// Fixed tag; the empty setter keeps it constant.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "openjournal"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionOpenJournal()
            {
                openJournal = openJournal,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
