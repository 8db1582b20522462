/*
 * Moves a character to one fixed position by building an ActionGoToRandomPoint whose list holds
 * only that position. The direction, time, speed and wait flag are copied straight across.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Walks a character to one point: an ActionGoToRandomPoint whose only point is target.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.MOVE)]
    public class GoToPointNode : ActionNode
    {
        [XmlElement("character")]
        public string characterName;

        /// <summary>
        /// A single 3D position, serialized inline under the target element.
        /// </summary>
        [XmlElement("target")]
        public Vector3 target;

        [XmlElement("directiontolookafter")]
        public int directionToLookAfter;

        [XmlElement("time")]
        public float time;

        [XmlElement("speed")]
        public float speed;

        [XmlAttribute("type")]
        public override string Type
        {
            get { return "gotopoint"; }
            protected set { }
        }

        /// <summary>
        /// The directions list is not set here, so the action keeps whatever directions it starts
        /// with.
        /// </summary>
        public override ActionBase GetAction(ActionStage parentStage)
        {
            // Wraps target in a new one-element list, so the random choice inside
            // ActionGoToRandomPoint can only land on that point.
            return new ActionGoToRandomPoint()
            {
                CharacterName = characterName,
                points = new List<Vector3> { target },
                DirectionToLookAfter = directionToLookAfter,
                Time = time,
                Speed = speed,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
