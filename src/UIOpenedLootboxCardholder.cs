/*
 * Forwards the gift-acceptance animation's completion to the lootbox window. It uses the
 * serialized reference or, when that is absent, the "LootboxPopup" window, looked up once and
 * cached.
 */
using Lootbox;
using UnityEngine;
using UnityEngine.UI;

public class UIOpenedLootboxCardholder : MonoBehaviour
{
    [SerializeField] private UILootboxWindow _lootboxWindow;

    private UILootboxWindow lootboxWindow
    {
        get
        {
            return _lootboxWindow ?? (_lootboxWindow = UIMainController.Instance.GetWindow<UILootboxWindow>("LootboxPopup"));
        }
    }


    public void OnCompliteAnimationAcceptGifts()
    {
        lootboxWindow.OnCompliteAnimationAcceptGifts();
    }
}
