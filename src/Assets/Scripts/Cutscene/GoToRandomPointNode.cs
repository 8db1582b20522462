/*
 * Serializes a character name, a direction to face, a time, a speed, and lists of candidate points
 * and directions. GetAction passes all of them, with the wait flag, to a new
 * ActionGoToRandomPoint; the choice among the points is made inside that action.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionGoToRandomPoint: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.MOVE)]
    public class GoToRandomPointNode : ActionNode
    {
        [XmlElement("character")]
        public string characterName;

        [XmlElement("directiontolookafter")]
        public int directionToLookAfter;

        [XmlElement("time")]
        public float time;

        [XmlElement("speed")]
        public float speed;

        /// <summary>
        /// Repeated points elements fill this list in file order; an empty list is passed on as
        /// empty.
        /// </summary>
        [XmlElement("points")]
        public List<Vector3> points = new List<Vector3>();

        /// <summary>
        /// An int list kept separate from points; this node does not check that the two lists have
        /// the same length.
        /// </summary>
        [XmlElement("directions")]
        public List<int> directions = new List<int>();

        [XmlAttribute("type")]
        public override string Type
        {
            get { return "gotorandompoint"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            // Both lists are copied with new List, so changes the action makes to its own lists
            // never reach this node. Building the action again therefore starts from the stored
            // values.
            return new ActionGoToRandomPoint()
            {
                CharacterName = characterName,
                DirectionToLookAfter = directionToLookAfter,
                Time = time,
                Speed = speed,
                points = new List<Vector3>(points),
                directions = new List<int>(directions),
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
