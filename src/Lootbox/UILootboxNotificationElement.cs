/*
 * Forwards a click on the notification icon to the game controller's lootbox popup.
 */
using UnityEngine;

namespace Lootbox
{
    public class UILootboxNotificationElement : MonoBehaviour
    {
        public void OnIconClick()
        {
            GameController.Instance.LootboxController.ShowLootboxPopup();
        }
    }
}
