/*
 * Serializes a pause as a duration plus three flags: wait for any key, wait for FUE to finish, and
 * disable UI. GetAction copies them, with the wait flag, into a new ActionPause.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionPause: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.OTHER)]
    public class PauseNode : ActionNode
    {
        [XmlElement("duration")]
        public float duration;

        /// <summary>
        /// Read from pressanykey and passed on as the action's WaitForAnyKey.
        /// </summary>
        [XmlElement("pressanykey")]
        public bool pressAnyKey;

        [XmlElement("waitforfinishfue")]
        public bool waitForFinishFUE;

        [XmlElement("disableui")]
        public bool disableUI;

        /// <summary>
        /// Constant tag; the setter is a no-op.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "pause"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionPause()
            {
                Duration = duration,
                WaitForAnyKey = pressAnyKey,
                WaitForFinishFUE = waitForFinishFUE,
                DisableUI = disableUI,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
