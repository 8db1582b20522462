/*
 * Has no data of its own: it only names its kind in XML and builds an ActionDailyReward that
 * carries the inherited wait flag.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionDailyReward: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.OTHER)]
    public class DailyRewardNode : ActionNode
    {
        /// <summary>
        /// The getter's string is the only tag this node has; the empty setter discards any other.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "dailyreward"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionDailyReward()
            {
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
