/*
 * Plays a named animation on a character, optionally with an object, after turning the character
 * to DirectionToLookAfter. The action finishes when the animation controller reports
 * isSetAnimationEnd. A character that cannot be found ends the action at once, and an empty name
 * may first be supplied by the owning stage's ActionOwner.
 */
using System;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionPlayPropsAnimation : ActionBase
    {
        #region Public fields

        public string CharacterName;
        public string Animation;
        public string Object;
        public int DirectionToLookAfter;
        public float Time;
        public bool PlayWithoutAudio;

        #endregion

        private CharacterSystem.BaseCharacter character;
        public override void Start()
        {
            base.Start();

            PlayAnimation();
        }

        private void PlayAnimation()
        {
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }
            character = GameController.Instance.GetCharacterByName(CharacterName);
            if (character != null)
            {
                character.MovementController.SetDirection(DirectionToLookAfter);
                character.AnimController.PlayWithoutAudio = PlayWithoutAudio;
                character.AnimController.PlayAnimation(Animation, Time, 1, false, Object);
            }
            else
            {
                Finish();
            }
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            if (character != null)
            {
                // character stays null when the lookup failed, so Update does nothing then;
                // PlayAnimation has already called Finish in that case.
                if (character.AnimController.isSetAnimationEnd)
                    Finish();
            }
        }
    }
}
