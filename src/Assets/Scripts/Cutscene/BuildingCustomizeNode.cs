/*
 * Reads a building name from the building element and passes it, with DoNotWaitForFinish, to a
 * fresh ActionBuildingCustomize on every GetAction call.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionBuildingCustomize: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.BUILDING)]
    public class BuildingCustomizeNode : ActionNode
    {
        [XmlElement("building")]
        public string buildingName;

        /// <summary>
        /// The setter does nothing, so this tag stays the same even after a file with another type
        /// attribute is read.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "buildingcustomize"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionBuildingCustomize()
            {
                BuildingName = buildingName,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
