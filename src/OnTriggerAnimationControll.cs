/*
 * When a Player-tagged collider enters or leaves, each data entry whose character name equals the
 * collider's name starts or stops its bool animation. A character found by that name gets its
 * speed set and is turned to face direction -1. If no character has that name, the active
 * animation objects with that name get the direction and the animation instead. The speed in
 * effect before an enter is kept in cacheSpeed and put back on exit.
 */
using System.Collections.Generic;

using UnityEngine;

using CharacterSystem;

public class OnTriggerAnimationControll : TriggeredObject
{
    [System.Serializable]
    public struct AnimationsData
    {
        public string character;
        public string animationName;
        public float moveSpeed;

        public AnimationsData(string _character, string _animation, float _moveSpeed)
        {
            character = _character;
            animationName = _animation;
            moveSpeed = _moveSpeed;
        }
    }

    public AnimationsData[] data;

    private BaseCharacter character;
    private List<AnimationObject> animationObjects;
    private bool IsPlayAnimation;
    private float cacheSpeed;
    /// <summary>
    /// Passed to SetDirection on both enter and exit, so exit does not turn the character back.
    /// </summary>
    private int DirectionToLook = -1;

    protected override void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            for (int i = 0; i < data.Length; i++)
            {
                if(other.name == data[i].character)
                {
                    PlayBoolAnimation(data[i].character, data[i].animationName, data[i].moveSpeed, true);
                }
            }
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (other.name == data[i].character)
                {
                    // Exit uses the cached speed, not the entry's moveSpeed; e.g. a character
                    // moving at 3 that enters with moveSpeed 1 gets 3 back on exit. The field is
                    // shared by all entries, so it holds the speed saved by the latest enter.
                    PlayBoolAnimation(data[i].character, data[i].animationName, cacheSpeed, false);
                }
            }
        }
    }

    private void PlayBoolAnimation(string characterName, string animation, float moveSpeed, bool isPlayAnimation)
    {
        character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
        if(character != null)
        {
            // Speed is saved only on enter, so exit does not overwrite it with the value it is
            // restoring.
            if(isPlayAnimation)
                cacheSpeed = character.MovementController.moveSpeed;
            character.MovementController.SetCurrentSpeed(moveSpeed);
            character.MovementController.SetDirection(DirectionToLook);
            character.AnimController.PlayBoolAnimation(animation, isPlayAnimation);
        }
        else
        {
            animationObjects = new List<AnimationObject>();
            animationObjects = MonoSingleton<GameController>.Instance.GetAnimationObjectByName(characterName);
            if(animationObjects.Count > 0)
            {
                foreach(AnimationObject animationObject in animationObjects)
                {
                    // Inactive or disabled objects are skipped, and the movement and animation
                    // controllers are each optional.
                    if(!animationObject.isActiveAndEnabled)
                        continue;
                    if(animationObject.MovementController)
                        animationObject.MovementController.SetDirection(DirectionToLook);
                    if(animationObject.AnimController)
                        animationObject.AnimController.PlayBoolAnimation(animation, isPlayAnimation);
                }
            }
        }
    }
}
