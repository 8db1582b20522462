/*
 * Holds a zoom value and an immediately flag from XML and copies both, with the wait flag, into a
 * new ActionCameraZoom when GetAction is called.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionCameraZoom: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CAMERA)]
    public class CameraZoomNode : ActionNode
    {
        [XmlElement("zoomvalue")]
        public float zoomValue;

        /// <summary>
        /// Passed unchanged to the action's immediately field; the effect is decided by
        /// ActionCameraZoom.
        /// </summary>
        [XmlElement("immediately")]
        public bool immediately;

        /// <summary>
        /// Constant tag for this node kind; the setter is a no-op.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "camerazoom"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionCameraZoom()
            {
                zoomValue = zoomValue,
                immediately = immediately,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
