/*
 * Event arguments that carry the identifier of a mail.
 */
using UnityEngine;

public class UIEventsMailsArgs : UIEventsArgs
{
    #region Public properties
    public string MailId { get; set; }
    #endregion
}
