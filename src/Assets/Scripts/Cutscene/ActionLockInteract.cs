/*
 * Marks a character's MainCharacterAI as busy or free according to locked, and finishes inside
 * Start. An empty name may be supplied by the owning stage's ActionOwner, and a missing character
 * or AI ends the action with no change.
 */
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionLockInteract : ActionBase
    {
        #region Public fields

        public string Character;

        public bool locked;
        
        #endregion
        
        #region Methods

        public override void Start()
        {
            base.Start();
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(Character))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref Character);
            }
            CharacterSystem.BaseCharacter character = GameController.Instance.GetCharacterByName(Character);
            if (character == null)
            {
                Finish();
                return;
            }
            MainCharacterAI characterAI = character.CharacterAI;
            if (characterAI == null)
            {
                Finish();
                return;
            }
            characterAI.IsBusy = locked;
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            // Start runs first, so a skipped action still sets IsBusy.
            Start();
            base.ForceFinish();
        }
        #endregion
    }
}
