namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Darkens the garden behind the cutscene (the counterpart of ActionHideBlackoutScreen) and
    /// finishes once the screen is fully dark.
    /// </summary>
    internal class ActionBlackoutScreen : ActionBase
    {
        private UIBlackoutScreen _blackoutScreen;

        public override void Start()
        {
            base.Start();
            _blackoutScreen = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").blackoutScreen;
            _blackoutScreen.Show();
        }

        public override void Update()
        {
            if (_blackoutScreen.IsShown)
                Finish();
        }
    }
}
