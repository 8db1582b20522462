/*
 * Serializes a character name and an int direction and copies both, with the wait flag, into a new
 * ActionSetDirection on each GetAction call.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionSetDirection: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
    public class SetDirectionNode : ActionNode
    {
        [XmlElement("character")]
        public string characterName;

        /// <summary>
        /// Passed unchanged as Direction; which numbers are accepted is decided by the action.
        /// </summary>
        [XmlElement("direction")]
        public int direction;

        /// <summary>
        /// Constant tag; the setter ignores its value.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "setdirection"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionSetDirection()
            {
                CharacterName = characterName,
                Direction = direction,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
