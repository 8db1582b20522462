using CharacterSystem;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Turns a character to a direction (at once when standing, else when its walk ends).
    /// </summary>
    internal class ActionSetDirection : ActionInstant
    {
        public string CharacterName;
        public int Direction;

        protected override void Apply()
        {
            BaseCharacter character = FindCharacter(ref CharacterName);
            if (character != null)
                character.MovementController.SetDirection(Direction);
        }
    }
}
