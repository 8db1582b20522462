/*
 * Condition that is true while the current time falls in the configured TimeOfDay, as judged by
 * DateTimeUtils.IsTimeOfDay. The state is recomputed on each Update, and ReadXml reads the value
 * from the "timeofday" element.
 */
using System;
using System.Xml;
using DG.Tweening;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene {
    class ActionConditionTimeOfDay : ActionConditionBase {
        public TimeOfDay timeOfDay;

        public ActionConditionTimeOfDay ()
            :
            base () {
        }

        public override void Update () {
            _state = DateTimeUtils.IsTimeOfDay (timeOfDay);
        }

        public override bool ReadXml (XmlReader subtree, ActionStage parent) {
            base.ReadXml (subtree, parent);

            string name = string.Empty;
            string value = string.Empty;
            try {
                subtree.MoveToContent ();
                while (subtree.Read ()) {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;

                    name = subtree.Name;
                    subtree.Read ();
                    value = subtree.Value;

                    switch (name) {
                    case "timeofday":
                        // Enum.Parse here is case-sensitive, so the text must match a TimeOfDay
                        // member exactly; otherwise it throws, the error is logged, and ReadXml
                        // returns false.
                        timeOfDay = (TimeOfDay)Enum.Parse (typeof(TimeOfDay), value);
                        break;
                    }
                }
                return true;
            }
            catch (Exception ex) {
                Debug.LogError (ex.Message);
            }
            return false;
        }
    }
}
