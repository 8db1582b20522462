using CharacterSystem;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Sets a bool of a character's animator (a lasting state, such as sitting).
    /// </summary>
    internal class ActionBoolAnimation : ActionInstant
    {
        public string CharacterName;
        public string Animation;
        public bool Value;

        protected override void Apply()
        {
            BaseCharacter character = FindCharacter(ref CharacterName);
            if (character != null)
                character.AnimController.PlayBoolAnimation(Animation, Value);
        }
    }
}
