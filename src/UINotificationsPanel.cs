/*
 * Keeps a notification badge that shows the sum of pending mail and heart notifications, and hosts
 * lootbox notification objects under a separate root. Start subscribes to GameController progress
 * and mail events and to Facebook logout, and OnDestroy removes those handlers. The mail count is
 * read again from GameController after each event, while the hearts count is pushed in through
 * UpdateHeartsNotifications. UpdateMailIcons then picks from the sum whether a single-item view or
 * an aggregated count is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class UINotificationsPanel : MonoBehaviour 
{
	public UIAdvancedLayoutGroup advancedLayoutGroup;
	public UIHeartsNotificationElement heartsNotificationElement;
	public UIMailNotificationElement mailsNotificationElement;
	
	public UIMailNotificationElement notificationTemplate;

	public UISaleNotificationContainer saleNotificationContainer;

	[SerializeField]
	private RectTransform lootboxRoot;

	/// <summary>
	/// The two counts are kept separately and summed whenever the badge updates.
	/// </summary>
	private int _mailNotificationsCount;
	private int _heartsNotificationsCount;

	/// <summary>
	/// Mail elements by id; RemoveNotificationElement destroys and removes entries found here.
	/// </summary>
	private Dictionary<string, UIMailNotificationElement> _list = new Dictionary<string, UIMailNotificationElement>();

	void Start()
	{
		MonoSingleton<GameController>.Instance.ProgressLoaded += OnProgressLoaded;
		MonoSingleton<GameController>.Instance.MailAdded += OnMailAdded;
		MonoSingleton<GameController>.Instance.MailRemoved += OnMailRemoved;

		mailsNotificationElement.SwitchMailIcon(false);
		
		// Returns early while progress is not loaded; OnProgressLoaded repeats the update once it
		// is.
		UpdateMailNotifications();
		FacebookActions.OnFbLogout += ResetHeartsNotifications;

		GameServer.Instance.EnableAutoChecker(20);
	}

	void OnDestroy()
	{
		if (MonoSingleton<GameController>.HasInstance)
		{
			MonoSingleton<GameController>.Instance.ProgressLoaded -= OnProgressLoaded;
			MonoSingleton<GameController>.Instance.MailAdded -= OnMailAdded;
			MonoSingleton<GameController>.Instance.MailRemoved -= OnMailRemoved;
		}

		FacebookActions.OnFbLogout -= ResetHeartsNotifications;
	}

	public UIMailNotificationElement GetMainElement()
	{
		return mailsNotificationElement;
	}

	/// <summary>
	/// The visibility set here can be overridden by UpdateMailIcons: for example, one heart and no
	/// mail hides the mail element and shows the hearts element.
	/// </summary>
	public void UpdateHeartsNotifications(int count)
	{
		_heartsNotificationsCount = count;
		mailsNotificationElement.gameObject.SetActive(_heartsNotificationsCount + _mailNotificationsCount > 0);
		mailsNotificationElement.SetCount(_heartsNotificationsCount + _mailNotificationsCount);
		UpdateMailIcons();
	}

	public void SetActiveLootboxRoot(bool active)
	{
		lootboxRoot.gameObject.SetActive(active);
	}

	public void AddLootboxNotification(GameObject not)
	{
		// SetParent keeps the world position by default, so local rotation, position and scale are
		// reset to place the object at the root's origin.
		not.transform.SetParent(lootboxRoot);
		not.transform.localRotation = Quaternion.identity;
		not.transform.localPosition = Vector3.zero;
		not.transform.localScale = Vector3.one;
		
		not.gameObject.SetActive(true);
	}

	void ResetHeartsNotifications()
	{
		UpdateHeartsNotifications(0);
	}

	void UpdateMailNotifications()
	{
		if (MonoSingleton<GameController>.HasInstance == false || MonoSingleton<GameController>.Instance.IsProgressLoaded() == false)
		{
			return;
		}

		List<string> ids = MonoSingleton<GameController>.Instance.GetMailIds();
		_mailNotificationsCount = ids.Count;

		mailsNotificationElement.gameObject.SetActive(_heartsNotificationsCount + _mailNotificationsCount > 0);
		mailsNotificationElement.SetCount(_heartsNotificationsCount + _mailNotificationsCount);
		UpdateMailIcons();
	}

	/// <summary>
	/// Example: 1 heart and 0 mail shows only the hearts element; 0 hearts and 1 mail shows that
	/// mail; 2 hearts and 1 mail give a count of 3, the generic icon and the number 3.
	/// </summary>
	void UpdateMailIcons()
	{
		int count = _heartsNotificationsCount + _mailNotificationsCount;
		if (count > 0)
		{
			if (count == 1)
			{
				heartsNotificationElement.gameObject.SetActive(_heartsNotificationsCount == 1);
				mailsNotificationElement.gameObject.SetActive(_mailNotificationsCount == 1);

				if (_mailNotificationsCount == 1)
				{
					// Uses the first id that resolves to a mail; if none resolves, the plain icon
					// is shown.
					List<string> ids = MonoSingleton<GameController>.Instance.GetMailIds();
					Mail mail = null;
					foreach (string id in ids)
					{
						mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(id);
						if (mail != null)
						{
							break;
						}
					}
					
					if (mail != null)
					{
						mailsNotificationElement.SetMail(mail);
					}
					else
					{
						mailsNotificationElement.SwitchMailIcon(false);
					}
				}
			}
			else
			{
				heartsNotificationElement.gameObject.SetActive(false);
				mailsNotificationElement.gameObject.SetActive(true);
				
				mailsNotificationElement.SwitchMailIcon(false);
				mailsNotificationElement.SetCount(count);
			}
		}
		else
		{
			heartsNotificationElement.gameObject.SetActive(false);
			mailsNotificationElement.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clones the template, fills it with the mail, parents it under the layout group without
	/// keeping world position and rebuilds the layout; returns null when the id has no mail.
	/// </summary>
	UIMailNotificationElement AddMailNotificationElement(string id)
	{
		UIMailNotificationElement element = Instantiate(notificationTemplate.gameObject).GetComponent<UIMailNotificationElement>();
		Mail mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(id);
		if (mail == null)
		{
			return null;
		}

		element.SetMail(mail);
		
		element.transform.SetParent(advancedLayoutGroup.transform, false);
		element.gameObject.SetActive(true);

		advancedLayoutGroup.RebuildLayout();

		return element;
	}

	void RemoveNotificationElement(string id)
	{
		if (_list.ContainsKey(id))
		{
			UIMailNotificationElement child = _list[id];
			
			Destroy(child.gameObject);
			_list.Remove(id);
		}
	}

	private void OnProgressLoaded(GameEventArgs args)
	{
		UpdateMailNotifications();
	}

	void OnMailAdded(MailEventArgs args)
	{
		UpdateMailNotifications();
	}

	void OnMailRemoved(MailEventArgs args)
	{
		// The element is removed before the recount so the badge reflects the mail that is left.
		RemoveNotificationElement(args.MailId);
		UpdateMailNotifications();
	}


}
