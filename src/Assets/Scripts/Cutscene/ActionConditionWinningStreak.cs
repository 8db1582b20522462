/*
 * Condition that is true once the winning streak reported by GameController reaches minValue.
 * Update re-evaluates it on every call, and ReadXml reads the threshold from "minvalue".
 */
using System;
using System.Xml;
using DG.Tweening;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene {
    internal class ActionConditionWinningStreak : Assets.Scripts.Cutscene.ActionConditionBase {
        public int minValue;

        public ActionConditionWinningStreak ()
            :
            base () {
        }

        public override void Update () {
            // The comparison is inclusive: with minValue 3, a streak of 3 passes and a streak of 2
            // fails.
            _state = MonoSingleton<GameController>.Instance.GetWinningStreakValue () >= this.minValue;
        }

        public override bool ReadXml (XmlReader subtree, Assets.Scripts.Cutscene.ActionStage parent) {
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
                    case "minvalue":
                        // Convert.ToInt32 throws on empty or non-numeric text, which ReadXml logs
                        // before returning false.
                        minValue = Convert.ToInt32 (value);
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
