namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Walks a character to a named point and takes it off the scene there; a skipped step takes
    /// it off at once.
    /// </summary>
    class ActionGoToAndDelete : ActionGoToNamedPoint
    {
        public override void Finish()
        {
            base.Finish();
            GameController.Instance.RemoveCharacterFromScene(CharacterName);
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            GameController.Instance.RemoveCharacterFromScene(CharacterName);
        }
    }
}
