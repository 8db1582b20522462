/// <summary>
/// Event arguments that carry the id of a mail item.
/// </summary>
public class MailEventArgs : GameEventArgs
{
    public string MailId { get; set; }
}
