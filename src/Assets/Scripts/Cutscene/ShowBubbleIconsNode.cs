/*
 * Serializes a character name, a list of icon names and a duration. GetAction turns the icons into
 * the text of a new ActionShowBubble, so a bubble made of icons is built by the same action as a
 * bubble of text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionShowBubble: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CUT_SCENE)]
    public class ShowBubbleIconsNode : ActionNode
    {
        [XmlElement("character")]
        public string characterName;

        /// <summary>
        /// Each icon element adds one name, in file order, and that order is kept in the bubble.
        /// </summary>
        [XmlElement("icon")]
        public List<string> icons = new List<string>();

        [XmlElement("time")]
        public float time;

        [XmlAttribute("type")]
        public override string Type
        {
            get { return "showbubbleicons"; }
            protected set { }
        }

        /// <summary>
        /// Each name is wrapped in a sprite tag and the tags are joined with nothing between them.
        /// For example, icons a and b give &lt;sprite name="a"&gt;&lt;sprite name="b"&gt;, and an
        /// empty list gives an empty Text.
        /// </summary>
        public override ActionBase GetAction(ActionStage parentStage)
        {
            // The icons are sprites of the bubble's text.
            return new ActionShowBubble()
            {
                CharacterName = characterName,
                Text = string.Concat(icons.ConvertAll(x => "<sprite name=\"" + x + "\">")),
                Duration = time,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
