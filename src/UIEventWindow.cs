using UnityEngine;

/// <summary>
/// Window of a special event: the event that it shows is given by Init. UIEventPart adds such windows
/// under other windows at Sibling.
/// </summary>
public class UIEventWindow : UIPopupWindow
{
    public Sibling Sibling = Sibling.SetAsLastSibling;

    protected SpecialEventItem m_SpecialEvent;

    public virtual void Init(SpecialEventItem item)
    {
        m_SpecialEvent = item;
    }
}
