namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Closes the garden tutorial that ActionShowFue opened.
    /// </summary>
    internal class ActionHideFue : ActionInstant
    {
        protected override void Apply()
        {
            UIMainController.Instance.GetWindow("GameFUE").CloseWindow();
            ActionManager.Instance.IsFUERunning = false;
        }
    }
}
