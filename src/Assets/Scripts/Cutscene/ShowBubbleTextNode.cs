/*
 * Serializes a bubble line by its text key. GetAction looks the key up through Language.Get, with
 * "Dialogues" as the second argument, and gives the resulting string, the character and the
 * duration to a new ActionShowBubble.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionShowBubble: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CUT_SCENE)]
    public class ShowBubbleTextNode : ActionNode
    {
        [XmlElement("character")]
        public string characterName;

        /// <summary>
        /// This is a lookup key, not the text shown. The lookup runs each time GetAction is called,
        /// not when the XML is read.
        /// </summary>
        [XmlElement("textkey")]
        public string textKey;

        [XmlElement("time")]
        public float time;

        /// <summary>
        /// Constant tag; the setter discards its value.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "showbubbletext"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionShowBubble()
            {
                CharacterName = characterName,
                Text = Language.Get(textKey, "Dialogues"),
                Duration = time,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
