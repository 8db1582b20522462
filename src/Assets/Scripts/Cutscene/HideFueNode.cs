/*
 * Holds no fields of its own. Each GetAction call builds a fresh ActionHideFue with only the wait
 * flag copied in.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionHideFue: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.FUE)]
    public class HideFueNode : ActionNode
    {
        /// <summary>
        /// Constant tag; assignments through the setter are ignored.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "hidefue"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionHideFue()
            {
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
