/*
 * Holds what an animation step needs (character, animation name, time, count, loop flag and object
 * name) and copies it into a new ActionAnimation. The object element lands in the action's
 * ObjectName field.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionAnimation: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
    public class AnimationNode : ActionNode
    {
        [XmlElement("character")]
        public string characterName;

        [XmlElement("animation")]
        public string animation;

        [XmlElement("time")]
        public float time;

        /// <summary>
        /// Taken from the xml as read; a zero or negative count is passed on without any check.
        /// </summary>
        [XmlElement("count")]
        public int count;

        [XmlElement("loop")]
        public bool loop;

        [XmlElement("object")]
        public string objectName;

        [XmlAttribute("type")]
        public override string Type
        {
            get { return "animation"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionAnimation()
            {
                CharacterName = characterName,
                Animation = animation,
                Time = time,
                Count = count,
                Loop = loop,
                ObjectName = objectName,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
