/*
 * Shows one offer made of several mini packs, each displayed as its own popup cloned from that
 * pack's prefab and placed in a grid. Init caches the combined offer and its data asset, and
 * subscribes UpdatePacks to the offer's pack-update event. Opening builds any missing pack
 * instances and opens them all. It then drops sold-out or location-unavailable packs, recalculates
 * the layout and staggers the open animations. Closing closes every child, and a timer closes the
 * popup when the offer expires.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using ControlledLayout;

public class UICombinedSpecialOfferPopup : UIBaseSpecialOfferPopup
{
	public GameObject _timerElement;
	public UIUpdater _timerUpdater;
	public TMP_Text _timerTextElement;
	
	public ControlledLayout.UIControlledGrid packsLayout;

	public int countForwardObjects;

	CombinedSpecialOffer combinedSpecialOffer;
	CombinedSpecialOfferSO combinedSpecialOfferSO;

	bool isInit;

	public float openAnimationDelay = 0.2f;
	List<UIBaseSpecialOfferPopup> allPacks = new List<UIBaseSpecialOfferPopup>();

	public override void Init(ISpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
	{
		base.Init(specialOffer, specialOfferSO);
		// base.Init runs on every call, but the casts and the event subscription happen only once,
		// so repeated inits do not stack UpdatePacks handlers.
		if (isInit)
			return;
		combinedSpecialOffer = _specialOffer as CombinedSpecialOffer;
		combinedSpecialOfferSO = _specialOfferSO as CombinedSpecialOfferSO;
		combinedSpecialOffer.OnUpdatePacks += UpdatePacks;

		isInit = true;
	}

	public override void OpenWindowInQueue(ISpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
		base.OpenWindowInQueue(specialOffer, specialOfferSO);
		UpdateSpecialOfferPacks();

		for (int i = 0; i < allPacks.Count(); i++)
		{
			allPacks[i].OpenWindow();
		}
		UpdatePacks();
	}

	public override void CloseWindow()
    {
		base.CloseWindow();
		for (int i = 0; i < allPacks.Count(); i++)
		{
			allPacks[i].CloseWindow();
		}
    }

    public override void UpdateElements()
	{
		base.UpdateElements();
		UpdateTimerElemets();
	}

	#region Packs
	public void UpdateSpecialOfferPacks()
	{
		if (packsLayout != null)
		{
			for (int i = 0; i < combinedSpecialOffer.miniPacks.Count; i++)
			{
				var miniPack = combinedSpecialOffer.miniPacks[i];
				// One-time packs that are already sold out get no instance.
				if (miniPack.IsSoldOut() && miniPack.OneTimePurchase)
					continue;
				var miniPackSO = combinedSpecialOfferSO.GetPackSO(miniPack.AssetName);
				var pack = miniPackSO.GetSpecialOfferPopup();

				// Instances are matched by nameId, which AddPack sets to the mini pack's asset
				// name, so each mini pack gets at most one instance.
				UIBaseSpecialOfferPopup packInstance = allPacks.Find(x => x.nameId == miniPack.AssetName);
				if (!packInstance)
				{
					packInstance = AddPack(pack, miniPack.AssetName);
				}
				// Only inactive instances are re-initialised.
				if(!packInstance.gameObject.activeSelf)
					packInstance.Init(miniPack, miniPackSO);
			}
			packsLayout.GetChilds();
		}
	}

	public void UpdatePacks()
	{
		UpdateSpecialOfferPacks();
		// Iterates backwards because RemovePack deletes entries from allPacks during the loop.
		for (int i = allPacks.Count - 1; i >= 0; i--)
		{
			if (i > allPacks.Count - 1)
				return;
			var pack = allPacks[i];
			if (!pack)
			{
				allPacks.Remove(pack);
			}
			var miniPack = pack._specialOffer as SpecialOfferMiniPack;
			if (miniPack != null && (miniPack.OneTimePurchase && miniPack.IsSoldOut() || !miniPack.IsAvailableOnLocation(combinedSpecialOffer.LocationFlags)))
			{
				RemovePack(pack);
			}
		}
		if (packsLayout)
		{
			packsLayout.CalculateLayout();
			for (int i = 0; i < allPacks.Count(); i++)
			{
				if(allPacks[i] is IWithLayout)
					(allPacks[i] as IWithLayout).CalculateLayout();
			}
			packsLayout.CalculateLayout();

		}
		for (int i = 0; i < allPacks.Count(); i++)
		{
			// Delays grow with the index: with 0.2 seconds, the pack at index 2 starts after 0.4
			// seconds.
			allPacks[i].windowAnimation.SetDelay(openAnimationDelay * i);
		}
	}

	public UIBaseSpecialOfferPopup AddPack(UIBaseSpecialOfferPopup pack, string assetName)
	{
		var packInstance = this.InstantiateClone(pack);
		packInstance.nameId = assetName;
        UIMainController.Instance.AddWindow(packInstance);
		allPacks.Add(packInstance);
		packInstance.transform.SetParent(packsLayout.transform);
		packInstance.transform.localScale = Vector3.one; // reset scale after macro instantiating

		// Any pack selling out closes the whole combined popup.
		packInstance.OnSoldOut += CloseWindow;
		// Places the pack after countForwardObjects leading children: with 2 forward objects and
		// this as the first pack, the index is 2 + 1 - 1 = 2.
		packInstance.transform.SetSiblingIndex(countForwardObjects + allPacks.Count-1);
		return packInstance;
	}

	public void RemovePack(UIBaseSpecialOfferPopup pack)
	{
		allPacks.Remove(pack);

		if (!pack || !packsLayout)
			return;
		pack.OnSoldOut -= CloseWindow;
		packsLayout.rectChildren.Remove(pack.transform as RectTransform);
		pack.CloseWindow();
	}
	#endregion

	#region Element Update

	void UpdateTimerElemets()
	{
		if (_timerElement != null)
		{
			if (_specialOffer.IsTimedOffer())
			{
				_timerUpdater.StartUpdater(UpdateTimerText, 1f);
				_timerElement.SetActive(true);
			}
			else
			{
				_timerUpdater.StopUpdater();
				_timerElement.SetActive(false);
			}
		}
	}

	void UpdateTimerText()
	{
		if (_specialOffer.Expired)
		{
			CloseWindow();
			return;
		}

		int secondsLeft = _specialOffer.GetSecondsLeft();
		if (secondsLeft >= 0)
		{
			// Hours come from TotalHours, so they do not wrap at 24: 90061 seconds shows as
			// 25:01:01.
			System.TimeSpan ts = new System.TimeSpan(0, 0, secondsLeft);
			int h = (int)System.Math.Floor(ts.TotalHours);
			_timerTextElement.text = string.Format("{0:00}:{1:00}:{2:00}", h, ts.Minutes, ts.Seconds);
		}
	}
	#endregion
}
