/*
 * Gives a checkpoint level event its own match-3 level logic and try-again handling. OnInit copies
 * the level identity (type and key) from the event's LevelEventPart into data, and every other
 * member compares that identity with LevelLoadController's current level. Exit is the try-again
 * hook: when another level is loaded it hands control straight back through tryAgain; otherwise it
 * opens the configured popup and calls exit only if the player accepts.
 */
using Assets.Scripts.Cutscene;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using UnityEngine;

[NodeGroup("CheckPoint")]
public class CheckPointMatch3Logic : Match3TaskLogicEventPart, ITryAgainHandler
{
    public string CheckPointPopup;

    [System.NonSerialized]
    protected AdditionalMatch3Data data;

    public override bool IsLogicAvailable()
    {
        return data.type == LevelLoadController.Match2Type && data.key == LevelLoadController.LevelKey;
    }

    public override void OnInit()
    {
        LevelEventPart levelEvent = EventItem.GetPart<LevelEventPart>();

        if (levelEvent == null)
        {
            Debug.LogError("Need LevelEventPart");
            return;
        }

        data = levelEvent.match3Data;
    }

    public bool CanShow()
    {
        return true;
    }

    public void Exit(System.Action tryAgain, System.Action exit)
    {
        // The loaded level is not this event's level, so the normal retry path runs and no popup
        // is shown.
        if (data.type != LevelLoadController.Match2Type || data.key != LevelLoadController.LevelKey)
        {
            if(tryAgain != null)
            {
                tryAgain();
            }

            return;
        }

        // With no popup name configured, the method returns without invoking either callback.
        if (string.IsNullOrEmpty(CheckPointPopup))
        { 
            return;
        }

        UIPopupWindow popupWindow = UIMainController.Instance.GetWindow<UIPopupWindow>(CheckPointPopup);
        
        popupWindow.OpenPopup((x) => {

            // Only an accepted popup leads to exit; any other callback type leaves the player
            // where they are.
            if(x.CallbackType == PopupCallbackType.Accepted)
            {
                if (exit != null)
                {
                    exit();
                }
            }
        });
    }

    public override bool IsActive()
    {
        // Unlike IsLogicAvailable, this compares only the key and ignores the level type.
        return data.key == LevelLoadController.LevelKey;
    }
}
