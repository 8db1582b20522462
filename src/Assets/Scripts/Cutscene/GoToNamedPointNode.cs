/*
 * Describes moving a character to a named point, with the direction to face afterwards, a time and
 * a speed. GetAction copies all five values and the wait flag into a new ActionGoToNamedPoint.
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
    public class GoToNamedPointNode : ActionNode
    {
        [XmlElement("character")]
        public string characterName;

        [XmlElement("pointname")]
        public string pointName;

        /// <summary>
        /// An int passed straight to DirectionToLookAfter; its allowed values are up to the action.
        /// </summary>
        [XmlElement("directiontolookafter")]
        public int directionToLookAfter;

        /// <summary>
        /// Unlike the goto node, this node also sets the action's Time.
        /// </summary>
        [XmlElement("time")]
        public float time;

        [XmlElement("speed")]
        public float speed;

        /// <summary>
        /// Fixed tag; the empty setter keeps it from changing.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "gotonamedpoint"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionGoToNamedPoint()
            {
                CharacterName = characterName,
                Target = pointName,
                DirectionToLookAfter = directionToLookAfter,
                Time = time,
                Speed = speed,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
