using System;
using Assets.Scripts.Quests;
using TMPro;
using UnityEngine;

/// <summary>
/// Offers to speed up the building work of a quest for its skip price in coins.
/// </summary>
public class UISpeedUpPopup : UIPopupWindow
{
    [SerializeField] private TMP_Text priceText;

    public Quest Quest { get; private set; }

    public void OpenPopup(Action<PopupCallbackParameters> callback, Quest quest)
    {
        Quest = quest;
        priceText.text = quest.GetSkipPrice().ToString();
        OpenPopup(callback);
    }

    /// <summary>
    /// Finishes the building at once for the coins; without enough coins the bank opens, as for the
    /// journal's speed-up.
    /// </summary>
    public void OnSpeedUpButtonClick()
    {
        if (Quest.SkipTimer())
        {
            CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
            return;
        }

        IapController.Instance.TrackCurrentSource(IAPSource.Quest, Quest.Id);
        UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup").OpenPopup(x => { });
    }
}
