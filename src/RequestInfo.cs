/*
 * Describes one incoming request, gift or mail item. The mail constructor sets only the id and
 * type, leaving Sender null and Count zero.
 */
using System;

public class RequestInfo
{
	public enum RequestType
	{
		Request,
		Gift,
		Mail
	}

	public int Count;

	public FacebookActions.FriendInfo Sender;

	public RequestType Type;

	public string MailId;

	public Action<UIRequestItem> OnItemClick;

	public RequestInfo(FacebookActions.FriendInfo sender, RequestType type, int count)
	{
		Sender = sender;
		Type = type;
		Count = count;
	}

	public RequestInfo(string mailId)
	{
		MailId = mailId;
		Type = RequestType.Mail;
	}
}
