/*
 * Serializes one camera move: a 2D target point, the name of a character to follow, a detach flag
 * and a rate. GetAction copies all four, plus the wait flag, into a new ActionCamera.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionCamera: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CAMERA)]
    public class CameraNode : ActionNode
    {
        [XmlElement("target")]
        public Vector2 target;

        [XmlElement("charactertofollow")]
        public string characterToFollow;

        [XmlElement("detachcamera")]
        public bool detachCamera;

        /// <summary>
        /// Stored under the time element but passed on as Speed. When a file has no time element,
        /// the field initializer leaves it at 1.
        /// </summary>
        [XmlElement("time")]
        public float speed = 1;

        /// <summary>
        /// Fixed tag; the setter discards its value.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "camera"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionCamera()
            {
                Target = target,
                CharacterToFollow = characterToFollow,
                DetachCamera = detachCamera,
                Speed = speed,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
