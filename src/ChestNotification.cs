/*
 * Shows one icon per chest part of an event item. The inherited timerUpdater refreshes the icons
 * once a second while this object is enabled. Each icon is visible when its chest is available,
 * and its Animator runs only while the reward can be taken.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestNotification : UIEventNotification
{
	public RectTransform iconsRoot;

	public List<Animator> icons = new List<Animator>();

	private List<Chests.ChestPart> parts = new List<Chests.ChestPart>();

	public override void Init(SpecialEventItem item)
	{
		parts = item.GetParts<Chests.ChestPart>();
		m_Item = item;
	}

	private void OnEnable()
	{
		if (timerUpdater)
		{
			timerUpdater.StartUpdater(UpdateChestsState, 1f);
		}
	}

	private void OnDisable()
	{
		if (timerUpdater)
		{
			timerUpdater.StopUpdater();
		}
	}

	public void UpdateChestsState()
	{
		// Icons are matched to parts by index, so icons needs at least as many entries as parts.
		for (int i = 0; i < parts.Count; i++)
		{
			icons[i].gameObject.SetActive(value: parts[i].IsChestAvailable);
			icons[i].enabled = parts[i].CanGetReward;
		}
	}
}
