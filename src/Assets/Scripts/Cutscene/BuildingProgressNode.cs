/*
 * Same data as the finish node, a building name and a skin name, but GetAction builds an
 * ActionBuildingProgress from them together with the wait flag.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionBuildingProgress: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.BUILDING)]
    public class BuildingProgressNode : ActionNode
    {
        [XmlElement("building")]
        public string buildingName;

        /// <summary>
        /// Read from the step element and handed to ProgressSkin unchanged.
        /// </summary>
        [XmlElement("step")]
        public string progressSkin;

        /// <summary>
        /// Constant tag; the empty setter keeps it from being overwritten.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "buildingprogress"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionBuildingProgress()
            {
                BuildingName = buildingName,
                ProgressSkin = progressSkin,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
