/*
 * Popup of a levels special event that adds a level path and a gift preview to the base popup. The
 * first OpenWindow builds both from the event's checkpoint level part and from the reward pack of
 * the group part whose GroupId is the current group. Later calls only refresh the level states
 * through UpdateElements.
 */
using LineEvent;
using UnityEngine;

public class UILevelsEventPopup : UISpecialEventPopup
{
    [Header("UILevelsEvent")]
    public UILevelPoints levelPoints;
    public UIGiftPoints giftPoints;

    CheckPointLevelEventPart m_CheckPointLevelPart;

    bool isInited;
    
    public override void OpenWindow()
    {
        // Builds the elements only once, since each Init instantiates new UI objects.
        if (!isInited)
        {
            m_CheckPointLevelPart = (CheckPointLevelEventPart)m_LevelPart;
            levelPoints.Init(m_CheckPointLevelPart);

            GroupSpecialEventItem groupEvent = (GroupSpecialEventItem)m_SpecialEvent;

            // Uses the reward pack of the group the event currently has selected.
            GroupPart groupPart = groupEvent.GetPart<GroupPart>((x) => { return x.GroupId == groupEvent.CurrentGroup; });
            giftPoints.Init(groupPart.RewardPack);

            isInited = true;
        }

        base.OpenWindow();
    }

   public override void UpdateElements()
    {
        base.UpdateElements();
        
        levelPoints.UpdateElements();
    }

    public void OpenInfoPopup(string infoPopupID)
    {
        // Opens any special-event popup window registered under the given id.
        UISpecialEventPopup window = UIMainController.Instance.GetWindow<UISpecialEventPopup>(infoPopupID);
        window.OpenWindow();
    }
}
