/*
 * Also builds an ActionGoToNamedPoint, with target used as the point name. It has no time field,
 * so the action's Time keeps the default it is created with.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionGoToNamedPoint: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.MOVE)]
    public class GoToNode : ActionNode
    {
        [XmlElement("character")]
        public string characterName;

        /// <summary>
        /// A point name passed as Target, even though the element is called target rather than
        /// pointname.
        /// </summary>
        [XmlElement("target")]
        public string target;

        [XmlElement("directiontolookafter")]
        public int directionToLookAfter;

        [XmlElement("speed")]
        public float speed;

        /// <summary>
        /// Apart from this tag, the element name target and the missing time, this node fills the
        /// action the same way as gotonamedpoint.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "goto"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionGoToNamedPoint()
            {
                CharacterName = characterName,
                Target = target,
                DirectionToLookAfter = directionToLookAfter,
                Speed = speed,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
