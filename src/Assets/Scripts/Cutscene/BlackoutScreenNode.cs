/*
 * Carries no data of its own; it builds an ActionBlackoutScreen with only the wait flag set.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionBlackoutScreen: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CUT_SCENE)]
    public class BlackoutScreenNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "blackoutscreen"; }
            protected set { }
        }

        /// <summary>
        /// DoNotWaitForFinish is the only value copied, because this node serializes nothing else.
        /// </summary>
        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionBlackoutScreen()
            {
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
