/*
 * Asset that stores a cutscene as a named list of stage nodes and can also be read from or written
 * to XML under a "cutscene" root element. GetActionStages converts every node into a runtime
 * ActionStage. GetStageByName builds only the first stage with a matching name.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Cutscene {
    [XmlRoot ("cutscene")]
    [CreateAssetMenu (menuName = "Quests/QuestObject")]
    public class QuestObject : ScriptableObject, IStagesContainer {
        [XmlAttribute ("name")]
        public string cutSceneName = "cutscene1";
        /// <summary>
        /// XmlElement on a list writes its items directly under the root, without a wrapper
        /// element.
        /// </summary>
        [XmlElement ("")]
        public List<ActionStageNode> stage = new List<ActionStageNode> ();

        /// <summary>
        /// The inherited name and hideFlags are redeclared with XmlIgnore so the serializer skips
        /// them.
        /// </summary>
        [XmlIgnore]
        public new string name {
            get {
                return base.name;
            }
            set {
                base.name = value;
            }
        }
        [XmlIgnore]
        public new HideFlags hideFlags {
            get {
                return base.hideFlags;
            }
            set {
                base.hideFlags = value;
            }
        }
        public void GetActionStages (ref List<ActionStage> stages) {
            for (int i = 0; i < stage.Count; i++) {
                // Appends one new stage per node in list order; the caller's list must already
                // exist.
                ActionStage item = new ActionStage ();
                stage[i].SetActions (item);
                stages.Add (item);
            }
        }

        public ActionStage GetStageByName (string stageName) {
            // Find returns the first match; with no match findStage is null, and the SetActions
            // call throws a NullReferenceException.
            ActionStageNode findStage = stage.Find (s => s.stageName == stageName);

            ActionStage result = new ActionStage ();

            findStage.SetActions (result);
            // The built stage takes the name of the node it came from.
            result.Name = findStage.stageName;

            return result;
        }
    }
}
