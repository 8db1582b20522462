using UnityEngine;

/// <summary>
/// Main popup of a special event. Init binds the event (and its level part) and builds the
/// elements; UpdateElements refreshes them each time the popup opens.
/// </summary>
public class UISpecialEventPopup : UIEventWindow
{
    /// <summary>
    /// Set once an event has been bound.
    /// </summary>
    protected bool init;

    protected LevelEventPart m_LevelPart;

    public TMPro.TMP_Text descriptionText;

    public override void Init(SpecialEventItem item)
    {
        base.Init(item);
        m_LevelPart = item.GetPart<LevelEventPart>();
        init = true;
        InitElements();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        if (m_SpecialEvent != null)
            UpdateElements();
    }

    public virtual void InitElements()
    {
    }

    public virtual void UpdateElements()
    {
    }

    /// <summary>
    /// The play button: the popup closes and the event's level line (its level part) starts its
    /// next level from the garden; an event without a level part leaves that to a subclass.
    /// </summary>
    public virtual void OnStartLevel()
    {
        CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
        if (m_LevelPart != null)
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OnStartMatch3ButtonClick(m_LevelPart.match3Data.type, m_LevelPart.match3Data.key);
    }

    protected T InstantiateClone<T>(T prefab, Transform parent, Sibling sibling, bool active = true) where T : Object
    {
        return InstantiateExtension.InstantiateClone(this, prefab, parent, sibling, active);
    }
}
