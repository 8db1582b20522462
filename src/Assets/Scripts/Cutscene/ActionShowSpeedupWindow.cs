/*
 * Opens the speed-up popup for the parent quest and finishes immediately, and ForceFinish also
 * opens it. A quest with a duration of zero opens nothing.
 */
using UnityEngine;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    class ActionShowSpeedupWindow : ActionBase
    {
        public ActionShowSpeedupWindow() : base() {}

        public override void Start()
        {
            base.Start();
            ShowWindow();
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update() {}

        public override void ForceFinish()
        {
            base.ForceFinish();
            ShowWindow();
        }

        private void ShowWindow()
        {
            if (this.ParentQuest.Duration == 0)
            {
                return;
            }
            UISpeedUpPopup speedUp = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");
            // The close callback is empty, so closing the popup has no effect on this action.
            speedUp.OpenPopup(delegate(PopupCallbackParameters x)
            {
            }, this.ParentQuest);
        }
    }
}
