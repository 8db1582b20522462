namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Waits until the window WindowId is in State; a window that cannot be found counts as
    /// Closed.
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
            UIBaseWindow window = UIMainController.Instance.GetWindow(WindowId);
            UIBaseWindow.WindowState current = window != null ? window.CurrentWindowState : UIBaseWindow.WindowState.Closed;
            if (current == State)
                Finish();
        }
    }
}
