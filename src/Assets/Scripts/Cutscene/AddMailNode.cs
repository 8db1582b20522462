/*
 * Holds a mail id and an instant-display flag from the xml and copies them, together with the wait
 * flag, into a new ActionAddMail when a stage is built.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionAddMail: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.OTHER)]
    public class AddMailNode : ActionNode
    {
        [XmlElement("mailid")]
        public string mailId;

        [XmlElement("instantdisplay")]
        public bool instantDisplay;

        /// <summary>
        /// Always returns "addmail", because the empty setter ignores any writes from subclasses.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "addmail"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionAddMail()
            {
                mailId = mailId,
                instantDisplay = instantDisplay,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
