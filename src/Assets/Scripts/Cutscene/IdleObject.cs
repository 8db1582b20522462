/*
 * Holds one idle cutscene as a ScriptableObject that also maps to an XML "idle" element, where
 * each child element becomes an ActionIdleNode in stage. GetActionStages and GetStageByName both
 * turn nodes into new ActionStage objects. The node fills in the actions, then its weight and
 * stage name are copied over.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [CreateAssetMenu(menuName = "Quests/IdleObject")]
    [XmlRoot("idle")]
    public class IdleObject : ScriptableObject, IStagesContainer
    {
        /// <summary>
        /// Cutscene name. Related to xml element's attribute name.
        /// </summary>
        [XmlAttribute("name")]
        public string cutSceneName = "idle1";

        /// <summary>
        /// List of <see cref="ActionIdleNode"/> objects containing xml representation of actions.
        /// </summary>
        [XmlElement()]
        public List<ActionIdleNode> stage = new List<ActionIdleNode>();

        /// <summary>
        /// XmlIgnore on these new members keeps the inherited Object name and hideFlags out of
        /// XmlSerializer, while reads and writes still go to the base values.
        /// </summary>
        [XmlIgnore]
        public new string name
        {
            get { return base.name; }
            set { base.name = value; }
        }

        [XmlIgnore]
        public new HideFlags hideFlags
        {
            get { return base.hideFlags; }
            set { base.hideFlags = value; }
        }

        public void GetActionStages(ref List<ActionStage> stages)
        {
            // Appends one stage per node, in list order, to the caller's list; entries already in
            // the list stay.
            for (int i = 0; i < stage.Count; i++)
            {
                // This local named stage shadows the field, so the node list is reached through
                // this.stage in the loop body.
                ActionStage stage = new ActionStage();
                this.stage[i].SetActions(stage);
                stage.Weight = this.stage[i].weight;
                stage.Name = this.stage[i].stageName;
                stages.Add(stage);
            }
        }

        public ActionStage GetStageByName(string stageName)
        {
            // Find returns the first node whose stageName matches, so a duplicated name always
            // resolves to its earliest node.
            var actions = stage.Find((s) => s.stageName == stageName);
            ActionStage actionStage = new ActionStage();
            actions.SetActions(actionStage);
            actionStage.Weight = actions.weight;
            actionStage.Name = actions.stageName;
            return actionStage;
        }
    }
}
