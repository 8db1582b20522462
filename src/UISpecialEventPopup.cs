using UnityEngine;

/// <summary>
/// The popup of a special event. SpecialEventItem binds it with Init before each opening; while
/// it is open the event's updates refresh it through UpdateElements.
/// </summary>
public class UISpecialEventPopup : UIPopupWindow
{
    public TMPro.TMP_Text descriptionText;

    protected SpecialEventItem m_SpecialEvent;
    protected LevelEventPart m_LevelPart;
    protected bool init;

    public virtual void Init(SpecialEventItem item)
    {
        if (m_SpecialEvent != null && m_SpecialEvent != item)
            m_SpecialEvent.OnUpdateEvent -= OnEventUpdated;

        m_SpecialEvent = item;
        m_LevelPart = item.GetPart<LevelEventPart>();
        init = true;
        InitElements();
    }

    public virtual void InitElements()
    {
    }

    public virtual void UpdateElements()
    {
    }

    public override void OpenWindow()
    {
        if (m_SpecialEvent != null)
        {
            m_SpecialEvent.OnUpdateEvent -= OnEventUpdated;
            m_SpecialEvent.OnUpdateEvent += OnEventUpdated;
        }
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        if (m_SpecialEvent != null)
            m_SpecialEvent.OnUpdateEvent -= OnEventUpdated;
        base.CloseWindow();
    }

    /// <summary>
    /// The play button: closes the popup and, for an event with its own level line, starts that
    /// line's next level.
    /// </summary>
    public virtual void OnStartLevel()
    {
        CloseWindow();
        if (m_LevelPart != null)
        {
            UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            gameWindow.OnStartMatch3ButtonClick(m_LevelPart.match3Data.type, m_LevelPart.match3Data.key);
        }
    }

    private void OnEventUpdated()
    {
        UpdateElements();
    }

    protected T InstantiateClone<T>(T prefab, Transform parent, Sibling sibling, bool active = true) where T : Object
    {
        return InstantiateExtension.InstantiateClone(this, prefab, parent, sibling, active);
    }
}
