namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Base of the actions that do their work at once: Start applies it and finishes, and a
    /// skipped step applies it too, so later steps find the game as if it had run.
    /// </summary>
    public abstract class ActionInstant : ActionBase
    {
        public override void Start()
        {
            base.Start();
            Apply();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            Apply();
        }

        protected abstract void Apply();
    }
}
