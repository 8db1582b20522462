/*
 * Holds a building name read from XML and, when GetAction is called, gives it with the inherited
 * wait flag to a new ActionBuildingBuild.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionBuildingBuild: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.BUILDING)]
    public class BuildingBuildNode : ActionNode
    {
        [XmlElement("building")]
        public string buildingName;

        /// <summary>
        /// Fixed tag for this kind of node; the empty setter drops any value assigned, so only the
        /// getter's string is ever seen.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "buildingbuild"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionBuildingBuild()
            {
                BuildingName = buildingName,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
