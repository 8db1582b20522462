/*
 * Serializes a character name, a named point and a speed. GetAction turns them into a new
 * ActionGoToAndDelete, with the point name as its Target and the wait flag copied over.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionGoToAndDelete: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.MOVE)]
    public class GoToAndDeleteNode : ActionNode
    {
        [XmlElement("character")]
        public string characterName;

        /// <summary>
        /// This is a point's name, not a position; it is handed over as Target without being
        /// checked.
        /// </summary>
        [XmlElement("pointname")]
        public string pointName;

        [XmlElement("speed")]
        public float speed;

        /// <summary>
        /// Constant tag; assignments through the setter are lost.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "gotoanddelete"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionGoToAndDelete()
            {
                CharacterName = characterName,
                Target = pointName,
                Speed = speed,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
