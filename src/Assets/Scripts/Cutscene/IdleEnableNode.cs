/*
 * Serializes a character name and an enable flag and copies both, with the wait flag, into a new
 * ActionIdleEnable whenever GetAction is called.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionIdleEnable: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
    public class IdleEnableNode : ActionNode
    {
        [XmlElement("character")]
        public string character;

        /// <summary>
        /// Read from the enable element and handed to the action's enable field as is.
        /// </summary>
        [XmlElement("enable")]
        public bool enable;

        /// <summary>
        /// Constant tag; the setter drops its value.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "idleenable"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionIdleEnable()
            {
                Character = character,
                enable = enable,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
