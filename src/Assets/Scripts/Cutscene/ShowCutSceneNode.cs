/*
 * Maps the XML node of type "showcutscene" to a new ActionShowCutScene, passing only whether the
 * stage should wait for it to finish.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionShowCutScene: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CUT_SCENE)]
    public class ShowCutSceneNode : ActionNode
    {
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "showcutscene"; }
            // The setter ignores any value, so Type always reads "showcutscene".
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionShowCutScene()
            {
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
