using UnityEngine;

/// <summary>
/// Event arguments that carry the count of waiting messages.
/// </summary>
public class UIEventsMessagesArgs : UIEventsArgs
{
    #region Public properties
    public int count { get; set; }
    #endregion
}
