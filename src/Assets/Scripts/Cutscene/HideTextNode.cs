/*
 * Has no data of its own: it names its kind in XML and builds an ActionHideText that carries the
 * inherited wait flag.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionHideText: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CUT_SCENE)]
    public class HideTextNode : ActionNode
    {
        /// <summary>
        /// Fixed tag; the setter does nothing with its value.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "hidetext"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionHideText()
            {
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
