/*
 * Holds the xml data for adding a character (name, prefab name and position) and turns it into a
 * new ActionAddCharacter. ActionStage.ReadXML finds this node by its Type string, asks it for the
 * action and then destroys the node, so GetAction copies every value into the action.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionAddCharacter: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.CHARACTER)]
    public class AddCharacterNode : ActionNode
    {
        [XmlElement("charactername")]
        public string characterName;

        [XmlElement("characterprefabname")]
        public string characterPrefabName;

        [XmlElement("position")]
        public Vector3 characterPosition;

        /// <summary>
        /// Always "addcharacter", because the setter drops any assignment. ActionStage.CreateNode
        /// matches the xml type attribute against this string case-sensitively.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "addcharacter"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionAddCharacter()
            {
                characterName = characterName,
                characterPrefabName = characterPrefabName,
                characterPosition = characterPosition,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
