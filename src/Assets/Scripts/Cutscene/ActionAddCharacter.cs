/*
 * Creates a named character in the scene at a configured position, pauses its AI and adds it to
 * the storage cache. Its settings come from XML elements read in ReadXml. Start adds the character
 * and finishes right away. ForceFinish runs the base forced finish and then adds the character.
 */
using System.Xml;
using System;
using System.Globalization;
using UnityEngine;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Assets.Scripts.Core;
using CharacterSystem;

namespace Assets.Scripts.Cutscene {
    public class ActionAddCharacter : ActionBase {
        public string characterPrefabName;
        public string characterName;
        public Vector3 characterPosition;

        public ActionAddCharacter () : base () { }

        public override void Start () {
            base.Start ();
            AddCharacter ();
            Finish ();
        }

        public override void ForceFinish () {
            base.ForceFinish ();
            AddCharacter ();
        }

        private void AddCharacter () {
            string prefabName = this.characterPrefabName;
            // When no prefab name is set, the character name is used as the prefab name.
            if (string.IsNullOrEmpty (this.characterPrefabName)) {
                prefabName = this.characterName;
            }
            MonoSingleton<GameController>.Instance.CreateCharacterInScene (this.characterName, prefabName, new Vector3 (this.characterPosition.x, this.characterPosition.y, this.characterPosition.z), Vector3.zero, true, false);
            BaseCharacter characterByName = MonoSingleton<GameController>.Instance.GetCharacterByName (this.characterName);
            // If creation registered no character under that name, the AI and cache steps are
            // skipped.
            if (characterByName == null) {
                return;
            }
            MainCharacterAI characterAI = characterByName.CharacterAI;
            if (characterAI != null) {
                characterAI.Pause (true);
                characterByName.MovementController.SetIgnoreWaypoints (true);
            }
            MonoSingleton<StorageController>.Instance.AddCharactersInCache (characterByName);
        }

        /// <summary>
        /// Reads each child element as a name followed by its text, assigns the known keys and
        /// ignores the rest. The inner Read steps onto the element's text so Value holds its
        /// content. An element with no text yields an empty value, which makes the numeric
        /// conversions throw. Any exception is logged with the last name and value, and the method
        /// returns false.
        /// </summary>
        public override bool ReadXml (XmlReader subtree, Quest parent, ActionStage stage) {
            base.ReadXml (subtree, parent, stage);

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
                    case "charactername":
                        characterName = value;
                        break;
                    case "characterprefabname":
                        characterPrefabName = value;
                        break;
                    case "positionx":
                        // Numbers are parsed with the invariant culture, so "1.5" means one and a
                        // half whatever the device locale.
                        characterPosition.x = Convert.ToSingle (value, CultureInfo.InvariantCulture);
                        break;
                    // "positiony" fills the z component and "positionUp" fills y; for example,
                    // positionx 2, positiony 5 and positionUp 1 give (2, 1, 5).
                    case "positiony":
                        characterPosition.z = Convert.ToSingle (value, CultureInfo.InvariantCulture);
                        break;
                    case "positionUp":
                        characterPosition.y = Convert.ToSingle (value, CultureInfo.InvariantCulture);
                        break;
                    case "donotwaitforfinish":
                        // Convert.ToBoolean accepts only "true" or "false", in any letter case.
                        DoNotWaitForFinish = Convert.ToBoolean (value);
                        break;
                    }
                }
                return true;
            } catch (Exception ex) {
                Debug.LogError (ex.Message);
                Debug.LogErrorFormat ("{0} {1}", name, value);
            }
            return false;
        }
    }
}
