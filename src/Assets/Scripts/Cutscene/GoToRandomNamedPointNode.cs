/*
 * Stores several point names and, each time GetAction is called, picks one of them at random as
 * the Target of a new ActionGoToNamedPoint. The direction, speed and wait flag are copied
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionGoToNamedPoint: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.MOVE)]
    public class GoToRandomNamedPointNode : ActionNode
    {
        [XmlElement("character")]
        public string characterName;

        /// <summary>
        /// Each pointname element adds one entry, in file order; the list starts empty instead of
        /// null.
        /// </summary>
        [XmlElement("pointname")]
        public List<string> pointNames = new List<string>();

        [XmlElement("directiontolookafter")]
        public int directionToLookAfter;

        [XmlElement("speed")]
        public float speed;

        [XmlAttribute("type")]
        public override string Type
        {
            get { return "gotorandomnamedpoint"; }
            protected set { }
        }

        /// <summary>
        /// The pick happens at call time, so building the action twice can give two different
        /// targets.
        /// </summary>
        public override ActionBase GetAction(ActionStage parentStage)
        {
            // Random.Range with int arguments excludes its upper bound, so with three names the
            // index is 0, 1 or 2. An empty list gives a null Target instead of an out-of-range
            // index.
            return new ActionGoToNamedPoint()
            {
                CharacterName = characterName,
                Target = pointNames.Count > 0 ? pointNames[Random.Range(0, pointNames.Count)] : null,
                DirectionToLookAfter = directionToLookAfter,
                Speed = speed,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
