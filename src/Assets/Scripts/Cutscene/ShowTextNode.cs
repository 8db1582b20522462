/*
 * Maps the XML node of type "showtext" to an ActionShowText: each call builds a new action
 * carrying the speaker, text key, name position, finish tracking and wait flag read from the
 * node's elements.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionShowText: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CUT_SCENE)]
    public class ShowTextNode : ActionNode
    {
        [XmlElement("character")]
        public string character;

        [XmlElement("textkey")]
        public string textKey;

        [XmlElement("nameposition")]
        public DialogueNamePosition namePosition;

        /// <summary>
        /// A node without this element leaves it false.
        /// </summary>
        [XmlElement("trackfinish")]
        public bool trackFinish;

        [XmlAttribute("type")]
        public override string Type
        {
            get { return "showtext"; }
            // The setter ignores any value, so Type always reads "showtext".
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionShowText()
            {
                Character = character,
                TextKey = textKey,
                NamePosition = namePosition,
                TrackFinish = trackFinish,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
