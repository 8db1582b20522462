/*
 * Serializes an action on a named dialogue object, given by a DialogueObjectActionType and a
 * string value. GetAction copies these, with the wait flag, into a new ActionDialogueAnimation.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionDialogueAnimation: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CUT_SCENE)]
    public class DialogueAnimationNode : ActionNode
    {
        [XmlElement("dialogueobjectname")]
        public string dialogueObjectName;

        [XmlElement("actiontype")]
        public DialogueObjectActionType actionType;

        /// <summary>
        /// Starts as an empty string, so a file with no actionvalue element gives the action an
        /// empty value instead of null.
        /// </summary>
        [XmlElement("actionvalue")]
        public string actionValue = string.Empty;

        /// <summary>
        /// Fixed tag; the setter does nothing.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "dialogueanimation"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionDialogueAnimation()
            {
                DialogueObjectName = dialogueObjectName,
                ActionType = actionType,
                ActionValue = actionValue,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
