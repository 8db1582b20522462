/*
 * Holds a key and a value, both strings, and copies them with the wait flag into a new
 * ActionSetUserString when GetAction is called.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionSetUserString: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.OTHER)]
    public class SetUserStringNode : ActionNode
    {
        [XmlElement("key")]
        public string key;

        /// <summary>
        /// Kept as plain text; nothing here checks or converts it.
        /// </summary>
        [XmlElement("value")]
        public string value;

        /// <summary>
        /// Fixed tag; the empty setter means it cannot be changed.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "setuserstring"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionSetUserString()
            {
                Key = key,
                Value = value,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
