/*
 * Sends a named character walking to a named point in a cutscene and finishes once that movement
 * stops. ReadXml fills the fields from child elements of an XML subtree. Start resolves the
 * character, using the owning stage's renaming when no name was given, and passes Target, Speed
 * and DirectionToLookAfter to its MovementController. Update then polls IsMoving each frame and
 * calls Finish, which stops the controller before the base class finishes the action.
 */
using CharacterSystem;
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionGoToNamedPoint : ActionBase
    {
        public string CharacterName;
        /// <summary>
        /// Facing passed to MoveToTarget for when the move ends; read from XML with
        /// Convert.ToInt32.
        /// </summary>
        public int DirectionToLookAfter;
        public string Target;

        public float Speed;
        public float Time;

        private MovementController _characterMoveController;

        public override void Start()
        {
            base.Start();

            // A name is filled in only when it is empty and the stage has an owner;
            // TryRenameCharacterName may write into CharacterName through the ref argument.
            if(ParentStage != null && ParentStage.ActionOwner != null
                && string.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }

            var character = GameController.Instance.GetCharacterByName(CharacterName);
            // With no such character the action ends at once and _characterMoveController stays
            // null, so Finish has nothing to stop and Update keeps reaching Finish.
            if (character == null)
            {
                Finish();
                return;
            }

            _characterMoveController = character.MovementController;
            _characterMoveController.MoveToTarget(Target, Speed, DirectionToLookAfter, false);
        }

        public override void Finish()
        {
            // Stop also runs after a normal arrival, because Update calls Finish once IsMoving
            // turns false.
            if (_characterMoveController != null) _characterMoveController.Stop();
            base.Finish();
        }

        public override void Update()
        {
            // A null controller means Start found no character, so the action ends instead of
            // waiting.
            if ((_characterMoveController == null) || !_characterMoveController.IsMoving)
            {
                Finish();
            }
        }

        public override bool ReadXml(XmlReader subtree, Quests.Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);

            string fieldName = string.Empty;
            string val = string.Empty;

            try
            {
                subtree.MoveToContent();
                // Each field is one element holding text: after an element node, a single Read
                // steps onto its content, whose Value becomes the field value. Unknown element
                // names fall through the switch and are ignored.
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element) continue; // игнорировать все кроме полей

                    fieldName = subtree.Name; // имя поля
                    subtree.Read();
                    val = subtree.Value; // значение поля

                    switch (fieldName)
                    {
                        case "pointname":
                            Target = val;
                            break;
                        case "character":
                            CharacterName = val;
                            break;
                        case "directiontolookafter":
                            DirectionToLookAfter = Convert.ToInt32(val);
                            break;
                        case "time":
                            // Time and speed are parsed as floats with an invariant decimal point.
                            Time = Convert.ToSingle(val, CultureInfo.InvariantCulture);
                            break;
                        case "speed":
                            Speed = Convert.ToSingle(val, CultureInfo.InvariantCulture);
                            break;
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(val);
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogErrorFormat("{0} {1}", fieldName, val);
            }

            return false;
        }
    }
}
