/*
 * Builds an ActionPlayPropsAnimation, although its type key is "animwithdirection". The xml
 * elements map to differently named action fields: for example, object goes to Object and
 * directiontolookafter goes to DirectionToLookAfter.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionPlayPropsAnimation: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
    public class AnimWithDirectionNode : ActionNode
    {
        [XmlElement("character")]
        public string characterName;

        [XmlElement("animation")]
        public string animation;

        [XmlElement("object")]
        public string objectName;

        /// <summary>
        /// Kept as a plain int and handed to the action unchanged; this node checks no range.
        /// </summary>
        [XmlElement("directiontolookafter")]
        public int directionToLookAfter;

        [XmlElement("time")]
        public float time;

        [XmlElement("playwithoutaudio")]
        public bool playWithoutAudio;

        [XmlAttribute("type")]
        public override string Type
        {
            get { return "animwithdirection"; }
            protected set { }
        }

        /// <summary>
        /// Copies all six values plus the wait flag; the node sets no other field of the action.
        /// </summary>
        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionPlayPropsAnimation()
            {
                CharacterName = characterName,
                Animation = animation,
                Object = objectName,
                DirectionToLookAfter = directionToLookAfter,
                Time = time,
                PlayWithoutAudio = playWithoutAudio,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
