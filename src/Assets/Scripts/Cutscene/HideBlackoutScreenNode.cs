/*
 * Has no data of its own: it writes its tag and builds an ActionHideBlackoutScreen carrying only
 * the inherited wait flag.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionHideBlackoutScreen: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CUT_SCENE)]
    public class HideBlackoutScreenNode : ActionNode
    {
        /// <summary>
        /// Constant tag; the setter discards any value given to it.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "hideblackoutscreen"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionHideBlackoutScreen()
            {
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
