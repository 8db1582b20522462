/*
 * Serializes a building name and a progress skin name, then copies both, with the wait flag, into
 * a new ActionBuildingFinish when GetAction runs.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Serialized form of ActionBuildingFinish: carries its data into the action.
    /// </summary>
    [Serializable]
    [NodeGroup(NodeGroupAttribute.GroupConstants.BUILDING)]
    public class BuildingFinishNode : ActionNode
    {
        [XmlElement("building")]
        public string buildingName;

        /// <summary>
        /// The XML element is named step, but its text is passed on as the action's ProgressSkin.
        /// </summary>
        [XmlElement("step")]
        public string progressSkin;

        /// <summary>
        /// Constant tag; assignments through the protected setter have no effect.
        /// </summary>
        [XmlAttribute("type")]
        public override string Type
        {
            get { return "buildingfinish"; }
            protected set { }
        }

        public override ActionBase GetAction(ActionStage parentStage)
        {
            return new ActionBuildingFinish()
            {
                BuildingName = buildingName,
                ProgressSkin = progressSkin,
                DoNotWaitForFinish = DoNotWaitForFinish
            };
        }
    }
}
