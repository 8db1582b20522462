using UnityEngine;

/// <summary>
/// Event arguments that UIMainController.NotifyActiveWindows hands to visible windows.
/// </summary>
public class UIEventsArgs
{
    #region Public properties
    public UIEventType eventType { get; set; }
    #endregion
}
