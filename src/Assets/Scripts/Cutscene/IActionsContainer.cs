namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// A serialized stage that fills a runtime stage with the actions (and conditions) it holds.
    /// </summary>
    public interface IActionsContainer
    {
        void SetActions(ActionStage stage);
    }
}
