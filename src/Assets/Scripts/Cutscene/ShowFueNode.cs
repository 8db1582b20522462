/*
 * Maps the XML node of type "showfue" to an ActionShowFue, copying the fuename element and the
 * wait flag into a new action on each call.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionShowFue: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.FUE)]
    public class ShowFueNode : ActionNode
    {
        /// <summary>
        /// Handed to the action unchanged, so a node without this element gives the action a null
        /// name.
        /// </summary>
        [XmlElement("fuename")]
        public string fueName;

        [XmlAttribute("type")]
        public override string Type
        {
            get { return "showfue"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionShowFue()
            {
                FueName = fueName,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
