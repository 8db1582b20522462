/*
 * Describes, in XML, one step that sets a named true or false animation value on a character.
 * GetAction copies the character, animation name, value and the inherited wait flag into a new
 * ActionBoolAnimation each time it is called.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionBoolAnimation: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
    public class BoolAnimationNode : ActionNode
    {
        [XmlElement("character")]
        public string characterName;

        [XmlElement("animation")]
        public string animation;

        [XmlElement("value")]
        public bool value;

        /// <summary>
        /// The getter always returns the same tag and the setter ignores whatever it is given, so a
        /// different type attribute read back from a file cannot change it.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "boolanimation"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionBoolAnimation()
            {
                CharacterName = characterName,
                Animation = animation,
                Value = value,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
