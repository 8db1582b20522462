using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// A node type of the cutscene data with no runtime action: GetAction gives null, so a stage
    /// leaves it out.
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
    }
}
