/*
 * Attaches the event's child windows to existing UI windows and detaches them when the event ends.
 * OnInit creates children for every configured part and subscribes to OnWindowAdded, so windows
 * added later get their parts then. EndEvent unhooks the open and close handlers, removes each
 * child and refreshes the parent. OnDisable drops the subscription only while the UI controller
 * singleton exists.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;
using Match3Engine;
using Match3Level;

[Serializable]
public class UIEventPart : EventPart
{
    [SerializeField]
    protected List<UIEventWindowInfo> m_Parts = new List<UIEventWindowInfo>();

    public List<UIEventWindowInfo> Parts
    {
        get { return m_Parts; }
    }

    public override void OnInit()
    {
        CreateEventWindows(m_Parts);
        UIMainController.OnWindowAdded += AddUIToWindows;
    }

    protected override void OnDisable()
    {
        if (MonoSingleton<UIMainController>.HasInstance)
            UIMainController.OnWindowAdded -= AddUIToWindows;
    }

    public virtual void AddUIToWindows(string windowId)
    {
        // Only the parts configured for the added window are created.
        List<UIEventWindowInfo> currentParts = m_Parts.FindAll(x => x.WindowId == windowId);
        CreateEventWindows(currentParts);
    }

    protected virtual void CreateEventWindows(List<UIEventWindowInfo> parts)
    {
        for (int i = 0; i < parts.Count; i++)
        {
            UIEventWindowInfo part = parts[i];
            if (!UIMainController.Instance.HasWindow(part.WindowId))
                continue;
            UIBaseWindow parentWindow = UIMainController.Instance.GetWindow(part.WindowId);
            if (parentWindow)
            {
                for (int j = 0; j < part.Windows.Count; j++)
                {
                    UIEventWindow source = part.Windows[j].GetSource();
                    UIEventWindow window;
                    // The "BlastGameUI" root sends children into the HUD's blast game container,
                    // while any other RootId is passed through as given.
                    if (part.RootId == "BlastGameUI")
                    {
                        window = parentWindow.AddChildWindow(source, MonoSingleton<HUDController>.Instance.BlastGameWindow.ContainerForChilds, source.Sibling, part.Active);
                    }
                    else
                        window = parentWindow.AddChildWindow(source, part.RootId, source.Sibling, part.Active);
                    if (window != null)
                    {
                        // The child is centred under its parent and bound to this event item.
                        window.transform.localPosition = Vector3.zero;
                        window.Init(EventItem);
                        if (part.AutoOpen)
                            parentWindow.OnWindowOpen += window.OpenWindow;
                        if (part.AutoClose)
                            parentWindow.OnWindowClosed += window.CloseWindow;
                    }
                    else
                    {
                        Debug.LogError(parentWindow.nameId + part.Windows[j].name);
                    }
                }
            }
        }
    }

    public override void EndEvent()
    {
        base.EndEvent();
        for (int i = 0; i < Parts.Count; i++)
        {
            UIEventWindowInfo part = Parts[i];
            UIBaseWindow parentWindow = UIMainController.Instance.GetWindow(part.WindowId);
            if (parentWindow)
            {
                for (int j = 0; j < part.Windows.Count; j++)
                {
                    string windowId = part.Windows[j].GetSource().nameId;
                    // Children are found by their source's nameId, the same source used when they
                    // were created.
                    UIBaseWindow window = parentWindow.GetChildWindow<UIBaseWindow>(windowId);
                    if (window)
                    {
                        if (part.AutoOpen)
                            parentWindow.OnWindowOpen -= window.OpenWindow;
                        if (part.AutoClose)
                            parentWindow.OnWindowClosed -= window.CloseWindow;
                        parentWindow.RemoveChildWindow(window);
                    }
                }
                parentWindow.RefreshState(false);
            }
        }
    }
}
