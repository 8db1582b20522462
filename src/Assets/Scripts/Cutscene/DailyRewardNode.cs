using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// A node type of the cutscene data with no runtime action: GetAction gives null, so a stage
    /// leaves it out.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.OTHER)]
    public class DailyRewardNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "dailyreward"; }
            protected set { }
        }
    }
}
