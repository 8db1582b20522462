using UnityEngine;

/// <summary>
/// A window that an event part adds to a host window (UIEventPart); it is bound to its event with
/// Init right after it is created.
/// </summary>
public class UIEventWindow : UIPopupWindow
{
    [SerializeField]
    protected Sibling m_Sibling = Sibling.SetAsLastSibling;

    protected SpecialEventItem m_EventItem;

    public Sibling Sibling
    {
        get { return m_Sibling; }
    }

    public virtual void Init(SpecialEventItem item)
    {
        m_EventItem = item;
    }
}
