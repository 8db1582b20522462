/*
 * When the event starts, shows the event popup if shopPopupAtStartGame is set, but not while an
 * ActionManager queue is running.
 */
using UnityEngine;

using Assets.Scripts.Cutscene;

[System.Serializable]
public class PopupPart : EventPart
{
    public bool shopPopupAtStartGame;
    public bool shopPopupAfterMatch3;

    public override void OnInit()
    {

    }

    public override void StartEvent()
    {
        base.StartEvent();

        if (ActionManager.Instance.IsRunning) return;
        if (shopPopupAtStartGame)
        {
            EventItem.ShowPopup();
        }
    }
}
