/*
 * Stores a character name and hands it, with the wait flag, to a new ActionRemoveCharacter when
 * GetAction is called.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionRemoveCharacter: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
    public class RemoveCharacterNode : ActionNode
    {
        /// <summary>
        /// This node reads the name from a charactername element, whereas most nodes here use
        /// character, so files must use this exact spelling.
        /// </summary>
        [XmlElement("charactername")]
        public string characterName;

        /// <summary>
        /// Fixed tag; values given to the setter are dropped.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "removecharacter"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionRemoveCharacter()
            {
                characterName = characterName,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
