namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Stores a string of the player's (a name the dialogues show as %key%).
    /// </summary>
    internal class ActionSetUserString : ActionInstant
    {
        public string Key;
        public string Value;

        protected override void Apply()
        {
            GameController.Instance.SetUserInput(Key, Value);
        }
    }
}
