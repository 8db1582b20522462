/*
 * Serializable config describing which event windows to attach under a parent UI window. It holds
 * the parent window id, the root id and the auto-open, auto-close and active flags, where Active
 * defaults to true. AssetBundleUIEventWindowObject is a typed asset-bundle reference whose
 * GetSource yields a UIEventWindow.
 */
using System;

using System.Collections.Generic;

using UnityEngine;



[Serializable]
public class UIEventWindowInfo
{
    [SerializeField]
    protected string m_WindowId;
    [SerializeField]
    protected string m_RootId;
    /// <summary>
    /// When set, the child opens whenever the parent window opens.
    /// </summary>
    [SerializeField]
    protected bool m_AutoOpen;
    /// <summary>
    /// When set, the child closes whenever the parent window closes.
    /// </summary>
    [SerializeField]
    protected bool m_AutoClose;
    [SerializeField]
    protected bool m_Active = true;
    [SerializeField]
    protected List<AssetBundleUIEventWindowObject> m_Windows = new List<AssetBundleUIEventWindowObject>();

    public string WindowId { get { return m_WindowId; } }
    public string RootId { get { return m_RootId; } }
    public bool Active { get { return m_Active; } }

    public bool AutoOpen { get { return m_AutoOpen; } }
    public bool AutoClose { get { return m_AutoClose; } }

    public List<AssetBundleUIEventWindowObject> Windows { get { return m_Windows; } }
}

[Serializable]
public class AssetBundleUIEventWindowObject : AssetBundleComponent<UIEventWindow>
{

}
