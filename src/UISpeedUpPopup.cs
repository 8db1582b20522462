using System;
using Assets.Scripts.Quests;

/// <summary>
/// Offers to speed up the building work of a quest.
/// </summary>
public class UISpeedUpPopup : UIPopupWindow
{
    public Quest Quest { get; private set; }

    public void OpenPopup(Action<PopupCallbackParameters> callback, Quest quest)
    {
        Quest = quest;
        OpenPopup(callback);
    }
}
