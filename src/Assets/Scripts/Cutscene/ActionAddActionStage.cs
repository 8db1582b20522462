/*
 * Looks up a character by name, loads a named stage from an action asset, appends it to that
 * character's AI action queue, and finishes at once. AddActionStage resolves the name and falls
 * back to the parent stage's owner when none is configured. ReadActionStageFromAsset builds the
 * stage and binds it to the character's AI. A failure while reading the stage is logged and yields
 * null.
 */
using System;
using UnityEngine;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using CharacterSystem;

namespace Assets.Scripts.Cutscene
{
    public class ActionAddActionStage : ActionBase
    {
        public string characterName;
        public string idleObject;
        public string stage;
        public bool reset;
        private CharacterSystem.BaseCharacter character;
        private ActionStage actionStage;
        private const string ACTION_SCRIPTABLE_PATH = "CharacterActionsScriptableObjects";

        public ActionAddActionStage() : base() {}

        public override void Start()
        {
            base.Start();
            AddActionStage();
            Finish();
        }

        private void AddActionStage()
        {
            // An empty characterName is filled in by reference through TryRenameCharacterName, but
            // only when the parent stage and its owner exist.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(characterName))
                ParentStage.ActionOwner.TryRenameCharacterName(ref characterName);

            character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
            if (character != null)
            {
                // character must be assigned before this call, because ReadActionStageFromAsset
                // reads character.CharacterAI.
                actionStage = ReadActionStageFromAsset(idleObject, stage);
                character.CharacterAI.AddStageToActionQueue(actionStage, reset);
            }
        }

        private ActionStage ReadActionStageFromAsset(string idleObjectName, string stageName)
        {
            IStagesContainer questObject = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset(ACTION_SCRIPTABLE_PATH,
                                                                                                        idleObjectName);
            if (questObject == null)
            {
                return null;
            }
            ActionStage actionStage;
            try
            {
                actionStage = questObject.GetStageByName(stageName);
                actionStage.Owner = ActionStage.StageType.Character;
                actionStage.ActionOwner = character.CharacterAI;
                // A zero weight becomes a base weight of 1; for example, Weight 3 gives BaseWeight
                // 3, and Weight 0 gives BaseWeight 1.
                actionStage.BaseWeight = actionStage.Weight != 0 ? actionStage.Weight : 1;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                return null;
            }
            return actionStage;
        }
    }
}
