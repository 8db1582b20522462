/*
 * An event that owns a list of EventParts and condition nodes. Init, start, update, end, load and
 * save each run the base event's step first, then the same step on every part in list order.
 * IsAvailable adds the condition nodes' verdict to the base check. Init also fetches the popup,
 * initialised with this event, and caches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using RanchoBlastAnalytics;
using UnityEngine;

[CreateAssetMenu(menuName = "SpecialEvent/SpecialEventItem")]
public class SpecialEventItem : EventItem
{
	public bool uiFromBundle = true;

	public bool isTrackable;

	[HideInInspector]
	public List<EventPart> parts = new List<EventPart>();

	[HideInInspector]
	public List<ConditionNode> conditions = new List<ConditionNode>();

	private List<ConditionNode> m_Conditions;

	protected UISpecialEventPopup m_Popup;

	/// <summary>
	/// Copied from conditions on first read and cached, so entries added to conditions afterwards
	/// are not seen.
	/// </summary>
	public List<ConditionNode> Conditions
	{
		get
		{
			if (m_Conditions == null)
			{
				m_Conditions = new List<ConditionNode>();
				for (int i = 0; i < conditions.Count; i++)
				{
					m_Conditions.Add(conditions[i]);
				}
			}
			return m_Conditions;
		}
	}

	public UISpecialEventPopup Popup
	{
		get
		{
			return m_Popup;
		}
	}

	public bool HasPart<T>() where T : EventPart
	{
		return parts.Find((EventPart x) => x is T) != null;
	}

	public T GetPart<T>() where T : EventPart
	{
		return parts.Find((EventPart x) => x is T) as T;
	}

	public T GetPart<T>(Predicate<T> predicate) where T : EventPart
	{
		// A null predicate matches nothing, so the result is null.
		return parts.Find((EventPart x) => x is T && predicate != null && predicate(x as T)) as T;
	}

	public List<T> GetParts<T>() where T : EventPart
	{
		List<EventPart> list = parts.FindAll((EventPart x) => x is T);
		return list.Select((EventPart x) => x as T).ToList();
	}

	public virtual bool IsfullAvailable()
	{
		return true;
	}

	public virtual UIEventNotification GetNotificationElementPrefab()
	{
		return ResourceManager.GetResource<UIEventNotification>("UI/Notifications", notificationObject.name);
	}

	public override void Init()
	{
		base.Init();
		Inited = true;
		for (int i = 0; i < parts.Count; i++)
		{
			// Parts are initialised with this event as their owner before the popup is fetched.
			parts[i].Init(this);
		}
		m_Popup = GetSpecialEventPopup();
	}

	public override void StartEvent()
	{
		// An event that has already started returns early, so parts get StartEvent once per start.
		if (IsStarted())
		{
			return;
		}
		base.StartEvent();
		for (int i = 0; i < parts.Count; i++)
		{
			parts[i].StartEvent();
		}
	}

	public override void UpdateEvent()
	{
		base.UpdateEvent();
		for (int i = 0; i < parts.Count; i++)
		{
			parts[i].UpdateEvent();
		}
	}

	public override void EndEvent()
	{
		base.EndEvent();
		for (int i = 0; i < parts.Count; i++)
		{
			parts[i].EndEvent();
		}
	}

	public override bool IsAvailable()
	{
		if (!base.IsAvailable())
		{
			return false;
		}
		// With no conditions, the base check is evaluated again and returned.
		if (Conditions.Count == 0)
		{
			return base.IsAvailable();
		}
		// Each node computes its state in Update, so every node is updated before any GetState is
		// read. All of them must then be true.
		Conditions.ForEach(delegate(ConditionNode x)
		{
			x.Update();
		});
		return Conditions.All((ConditionNode x) => x.GetState());
	}

	public override void Load(EventData.SEvent sEventData)
	{
		base.Load(sEventData);
		for (int i = 0; i < parts.Count; i++)
		{
			parts[i].Load(sEventData);
		}
	}

	public override void Save(EventData.SEvent sEventData)
	{
		base.Save(sEventData);
		for (int i = 0; i < parts.Count; i++)
		{
			parts[i].Save(sEventData);
		}
	}

	public override void ShowNotificationItem()
	{
		UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		window.eventNotificationController.CreateNotification(this);
	}

	public override UISpecialEventPopup GetSpecialEventPopup()
	{
		// Each call fetches the named window and inits it again with this event, so ShowPopup
		// queues a freshly initialised popup.
		UISpecialEventPopup window = UIMainController.Instance.GetWindow<UISpecialEventPopup>(popupName);
		window.Init(this);
		return window;
	}

	public override void ShowPopup()
	{
		UIMainController.Instance.OpenInQueue(GetSpecialEventPopup());
	}

	public override Node Clone()
	{
		SpecialEventItem specialEventItem = base.Clone() as SpecialEventItem;
		// The clone's list is cleared and refilled with a clone of each part, rather than holding
		// these parts.
		specialEventItem.parts.Clear();
		foreach (EventPart part in parts)
		{
			specialEventItem.parts.Add(part.Clone() as EventPart);
		}
		return specialEventItem;
	}

	private void SendAnalytics(string eventId, SpecialEventAction action)
	{
		// Both reward stages are reset to 0 for every event. Only the "LineEvent" id sets
		// levelsTillNextReward, taken from the first child pack of the active line part's reward.
		SpecialEventAnalyticsObject.rewardStagePiggyBank = 0;
		SpecialEventAnalyticsObject.rewardStageLine = 0;
		if (eventId == "LineEvent")
		{
			LineEvent.LineEventPart part = GetPart((LineEvent.LineEventPart x) => x.IsActive);
			SpecialEventAnalyticsObject.levelsTillNextReward = part.Reward.ChildPacks[0].Level;
		}
		MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackSpecialEvent(this, action);
	}
}
