using System.Collections.Generic;

/// <summary>
/// The rows of the lives inbox: one per gifted life, life request or mail.
/// </summary>
public class UILivesInboxContainer : UIContainer<UIRequestItem, RequestInfo>
{
    /// <summary>
    /// The template row stays hidden; only its clones are shown.
    /// </summary>
    public void Init()
    {
        if (elementTemplate != null)
            elementTemplate.gameObject.SetActive(false);
    }

    protected override string GetKey(RequestInfo origin)
    {
        if (origin.Type == RequestInfo.RequestType.Mail)
            return "mail_" + origin.MailId;
        return origin.Type + "_" + origin.Sender.Id;
    }

    public void ClearContainer()
    {
        Clear();
    }

    /// <summary>
    /// Shows exactly the given list: rows of requests that are gone are removed, new ones added.
    /// </summary>
    public void UpdateContainer(List<RequestInfo> requests)
    {
        var keys = new HashSet<string>();
        foreach (var request in requests)
            keys.Add(GetKey(request));
        Foreach(x =>
        {
            if (!keys.Contains(GetKey(x.Origin)))
                Remove(x.Origin);
        });

        foreach (var request in requests)
        {
            UIRequestItem item = GetByOrigin(request) ?? Add(request);
            item.Origin = request;
            item.InboxContainer = this;
        }
    }

    public void Remove(UIRequestItem item)
    {
        Remove(item.Origin);
    }
}
