/*
 * Moves a named character to one point picked at random from a list, then finishes once the
 * character stops moving. Start finds the character, chooses an index, and passes the point and a
 * facing direction to the character's MovementController. Update checks that controller's IsMoving
 * each frame, and Finish stops the controller before the base finish runs. ReadXml fills the
 * fields from an XML subtree and collects every Vector3 element into points in document order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Cutscene
{
    internal class ActionGoToRandomPoint : ActionBase
    {
        #region Public fields

        public string CharacterName;
        public int DirectionToLookAfter;
        /// <summary>
        /// Facing directions paired with points by index; when the list is non-empty, the entry at
        /// the chosen index replaces DirectionToLookAfter.
        /// </summary>
        public List<int> directions = new List<int>();
        public Vector3 Target;
        public float Speed;
        public float Time;
        /// <summary>
        /// Candidate destinations; Start picks one with Random.Range, so each point has the same
        /// chance.
        /// </summary>
        public List<Vector3> points = new List<Vector3>();

        #endregion

        #region Private fields

        /// <summary>
        /// Set only after the character is found and stays null when the lookup fails; Finish and
        /// Update both check for that.
        /// </summary>
        private MovementController _characterMoveController;

        #endregion

        #region Methods

        public override void Start()
        {
            base.Start();
            // An empty name lets the owning stage's ActionOwner supply one through the ref
            // argument before the lookup.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }
            CharacterSystem.BaseCharacter character = GameController.Instance.GetCharacterByName(CharacterName);
            if (character == null)
            {
                Finish();
                return;
            }
            _characterMoveController = character.MovementController;
            // The int overload of Random.Range excludes the upper bound, so with three points i is
            // 0, 1 or 2.
            int i = Random.Range(0, points.Count);
            Target = points[i];

            // Without directions, the value from the data or the field is used whichever point is
            // chosen.
            if(directions.Count > 0)
            {
                DirectionToLookAfter = directions[i];
            }
            _characterMoveController.MoveToTarget(Target, Speed, DirectionToLookAfter, false);
        }

        public override void Finish()
        {
            if (_characterMoveController != null)
                _characterMoveController.Stop();
            base.Finish();
        }

        /// <summary>
        /// Finishes as soon as there is no controller or it has stopped moving, so the action lasts
        /// as long as the walk.
        /// </summary>
        public override void Update()
        {
            if (_characterMoveController == null || !_characterMoveController.IsMoving)
            {
                Finish();
            }
        }

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            string key = string.Empty, value = string.Empty;
            try
            {
                subtree.MoveToContent();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    key = subtree.Name;
                    // Moves to the node after the start tag, normally its text, and takes that
                    // node's Value as the setting.
                    subtree.Read();
                    value = subtree.Value;
                    switch (key)
                    {
                        case "character":
                            CharacterName = value;
                            break;
                        case "directiontolookafter":
                            DirectionToLookAfter = Convert.ToInt32(value);
                            break;
                        case "time":
                            // time and speed are read as decimals with an invariant decimal point,
                            // so fractional values in the data are accepted.
                            Time = (float)Convert.ToDouble(value, CultureInfo.InvariantCulture);
                            break;
                        case "speed":
                            Speed = (float)Convert.ToDouble(value, CultureInfo.InvariantCulture);
                            break;
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                        // The container carries nothing itself; the loop handles its Vector3
                        // children as it reaches them.
                        case "points":
                        {
                            break;
                        }
                        case "Vector3":
                        {
                            Vector3 v = default(Vector3);
                            // Each coordinate is found by name, then one Read moves onto its text;
                            // the three values are added as one point, in the order the Vector3
                            // elements appear.
                            subtree.ReadToFollowing("x");
                            subtree.Read();
                            v.x = (float)Convert.ToDouble(subtree.Value, CultureInfo.InvariantCulture);
                            subtree.ReadToFollowing("y");
                            subtree.Read();
                            v.y = (float)Convert.ToDouble(subtree.Value, CultureInfo.InvariantCulture);
                            subtree.ReadToFollowing("z");
                            subtree.Read();
                            v.z = (float)Convert.ToDouble(subtree.Value, CultureInfo.InvariantCulture);
                            points.Add(v);
                            break;
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // A malformed number or boolean throws; the message and the last key and value
                // read are logged, and ReadXml returns false.
                Debug.LogError(e.Message);
                Debug.LogErrorFormat("{0} {1}",key,value);
            }
            return false;
        }

        #endregion
    }
}
