using System.Collections.Generic;

/// <summary>
/// Rows of the lives inbox, one per request, gift or mail.
/// </summary>
public class UILivesInboxContainer : UIContainerWithPool<UIRequestItem, RequestInfo>
{
	protected override string GetKey(RequestInfo origin)
	{
		return origin.Type + ":" + (origin.Type == RequestInfo.RequestType.Mail ? origin.MailId : origin.Sender.Id);
	}

	/// <summary>
	/// Shows exactly the given requests; a repeat of a shown one is skipped.
	/// </summary>
	public void UpdateContainer(List<RequestInfo> requests)
	{
		Clear();
		foreach (var request in requests)
		{
			if (Contains(request))
				continue;
			Add(request).InboxContainer = this;
		}
	}

	public void ClearContainer()
	{
		Clear();
	}

	public void Remove(UIRequestItem item)
	{
		Remove(item.Origin);
	}
}
