namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Shows a garden tutorial (Resources "FUE/&lt;name&gt;") in the guide window and records it as
    /// watched, so it shows once. The tutorial runs (ActionManager.IsFUERunning) until the player
    /// closes the guide window; then the action finishes. A skipped step closes it.
    /// </summary>
    internal class ActionShowFue : ActionBase
    {
        public string FueName;

        private UIGameFUEWindow _fueWindow;

        public override void Start()
        {
            base.Start();
            if (!GameController.Instance.IsNeedShowFue(FueName))
            {
                Finish();
                return;
            }
            _fueWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
            _fueWindow.OpenWindow();
            _fueWindow.LoadFUE(FueName);
            ActionManager.Instance.IsFUERunning = true;
            GameController.Instance.FueWatched(FueName);
        }

        public override void Update()
        {
            if (_fueWindow.IsWindowCompletelyClosed())
                Finish();
        }

        public override void Finish()
        {
            base.Finish();
            ActionManager.Instance.IsFUERunning = false;
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            if (_fueWindow != null)
                _fueWindow.CloseWindow();
            ActionManager.Instance.IsFUERunning = false;
        }
    }
}
