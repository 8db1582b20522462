/*
 * Describes changes to a character's idle animations as two name lists, one to add and one to
 * remove. GetAction gives copies of both lists, with the character and the wait flag, to a new
 * ActionIdleAnimations.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionIdleAnimations: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
    public class IdleAnimationsNode : ActionNode
    {
        [XmlElement("character")]
        public string character;

        /// <summary>
        /// Each add element becomes one entry, in file order. With no such elements the list stays
        /// empty, not null.
        /// </summary>
        [XmlElement("add")]
        public List<string> toAdd = new List<string>();

        [XmlElement("remove")]
        public List<string> toRemove = new List<string>();

        [XmlAttribute("type")]
        public override string Type
        {
            get { return "idleanimations"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            // Both lists are copied, so anything the action does to ToAdd or ToRemove leaves this
            // node's lists unchanged for the next build.
            return new ActionIdleAnimations()
            {
                Character = character,
                ToAdd = new List<string>(toAdd),
                ToRemove = new List<string>(toRemove),
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
