/*
 * Stores nothing beyond its tag. GetAction returns a new ActionHideCutScene whose only setting is
 * the inherited DoNotWaitForFinish.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionHideCutScene: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CUT_SCENE)]
    public class HideCutSceneNode : ActionNode
    {
        /// <summary>
        /// Fixed tag; the empty setter means a loaded type attribute has no effect.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "hidecutscene"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionHideCutScene()
            {
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
