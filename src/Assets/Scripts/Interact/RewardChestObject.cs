/*
 * On click, runs base click handling and then starts the reward chest flow in the "GameUI" window,
 * unless the main UI controller reports that a popup cannot safely open now.
 */
using Assets.Scripts;
using Assets.Scripts.Interact;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Interact
{
    public class RewardChestObject : InteractableObject3D
    {
        public override void OnClick(PointerEventData eventData)
        {
            base.OnClick(eventData);

            if (!UIMainController.CanSafelyOpenPopup())
            {
                return;
            }

            UIGameWindow currentWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            currentWindow.OnRewardChestClick();
        }
    }
}
