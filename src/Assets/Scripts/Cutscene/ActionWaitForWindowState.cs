namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Waits until the window WindowId is in State; a window not loaded yet counts as Closed (it
    /// is not loaded just to be watched).
    /// </summary>
    public class ActionWaitForWindowState : ActionBase
    {
        public string WindowId;
        public UIBaseWindow.WindowState State;

        public override void Start()
        {
            base.Start();
            Update();
        }

        public override void Update()
        {
            if (IsFinished)
                return;
            UIBaseWindow window = UIMainController.Instance.HasWindow(WindowId) ? UIMainController.Instance.GetWindow(WindowId) : null;
            UIBaseWindow.WindowState current = window != null ? window.CurrentWindowState : UIBaseWindow.WindowState.Closed;
            if (current == State)
                Finish();
        }
    }
}
