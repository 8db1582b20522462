/*
 * Keeps a player's purchase history: one record per product, the offers the player has seen with
 * their versions, and running spend totals. AddNewPurchase is the main entry point. It records the
 * product through WritePurchase, updates the totals, recomputes the last-purchase time, saves
 * through StorageController, and then raises the per-level counters. The persisted state is the
 * fields tagged DataMember with short numeric names. LastPurchaseUnixTime and the before-level
 * counters are plain auto-properties instead: Recalculate derives the first, and ClearBeforeLevels
 * resets the others. Times are integer seconds from DateTimeUtils.GetCurrentTime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Assets.Scripts.Core;
using UnityEngine;

[DataContract, Serializable]
public class IAPHistory
{
	#region Data Properties

	/// <summary>
	/// Members are stored under the names "1" to "7". Renaming a field keeps the format, but
	/// changing a Name stops stored data from mapping onto that field.
	/// </summary>
	[DataMember(Name = "1")]
	public int firstlaunchtime;

	[DataMember(Name = "2")]
	public List<IAPHistoryItem> items;

	[DataMember(Name = "3")]
	public List<IAPHistoryViewedOffer> viewedOffers;

	[DataMember(Name = "4")]
	public float moneyspent;

	[DataMember(Name = "5")]
	public float lastvalue;

	[DataMember(Name = "6")]
	public float maxvalue;

    [DataMember(Name = "7")]
    public bool bankfueshowed;

	#endregion

	#region Properties

	public float TotalMoneySpent
	{
		get
		{
			return moneyspent;
		}
		set
		{
			moneyspent = value;
		}
	}

	public float LastDepositValue
	{
		get
		{
			return lastvalue;
		}
		set
		{
			lastvalue = value;
		}
	}

	public float MaxDepositValue
	{
        get
        {
			return maxvalue;
		}
		set
		{
			maxvalue = value;
		}
	}

    public bool IsBankFUEShowed
    {
        get
        {
            return bankfueshowed;
        }
        set
        {
            bankfueshowed = value;
        }
    }

    public int LastPurchaseUnixTime
    {
        get;
        private set;
    }

    public int DepositsBeforeLevel
    {
        get;
        private set;
    }

    public bool NewDepositBeforeLevel
    {
        get;
        private set;
    }

    public float GrossBeforeLevel
    {
        get;
        private set;
    }

    public int FirstLaunchUnixTime
	{
		get
		{
			return firstlaunchtime;
		}

		set
		{
			// Values of zero or below are ignored, so only a positive time can replace the
			// first-launch time.
			if (value > 0)
			{
				firstlaunchtime = value;
			}
		}
	}

	public ReadOnlyCollection<IAPHistoryItem> Items
	{
		get
		{
			// A read-only view over the live list: callers cannot add or remove records, but later
			// purchases show up through it.
			return items.AsReadOnly();
		}
	}
	#endregion

	#region Constructors

	public IAPHistory()
	{
		// A fresh history treats the moment of construction as the first launch.
		firstlaunchtime = DateTimeUtils.GetCurrentTime();
		items = new List<IAPHistoryItem>();
		viewedOffers = new List<IAPHistoryViewedOffer>();
	}

	#endregion

	#region Public Methods

	public void WritePurchase(string productKey, int count, int lastTime, int offerVersion)
	{
		// Keeps one record per product key: a repeat purchase is merged into the existing record
		// through AddPurchase, and otherwise a new record is appended.
		int index = items.FindIndex(delegate(IAPHistoryItem x) { return x.ProductKey == productKey; });

		if (index != -1)
		{
			items[index].AddPurchase(count, lastTime, offerVersion);
		}
		else
		{
			items.Add(new IAPHistoryItem(productKey, count, lastTime, offerVersion));
		}
	}

	public void AddNewPurchase(string productKey, float moneySpent, int offerVersion)
	{
		WritePurchase(productKey, 1, DateTimeUtils.GetCurrentTime(), offerVersion);
		TotalMoneySpent += moneySpent;
		LastDepositValue = moneySpent;
		MaxDepositValue = Mathf.Max(MaxDepositValue, moneySpent);

		// Runs after WritePurchase, so LastPurchaseUnixTime already includes this purchase when
		// the save happens.
		Recalculate();

		MonoSingleton<StorageController>.Instance.SaveAll(false, false, false);

		// Counted after the write, so a value of 1 means this is the first purchase ever. For
		// example, a first purchase of 4.99 sets NewDepositBeforeLevel, raises DepositsBeforeLevel
		// by 1 and adds 4.99 to GrossBeforeLevel. The flag then stays true until
		// ClearBeforeLevels.
		int totalDepositsCount = GetTotalDepositsCount();

		DepositsBeforeLevel++;
		NewDepositBeforeLevel = NewDepositBeforeLevel || totalDepositsCount == 1;
		GrossBeforeLevel += moneySpent;
	}

    public void AddOfferView(SpecialOffer offer)
    {
        if(offer is CombinedSpecialOffer)
        {
            CombinedSpecialOffer combo = offer as CombinedSpecialOffer;
            // Each mini-pack is recorded under its own Id but with the combo's OfferVersion.
            for(int i = 0; i < combo.miniPacks.Count; i++)
            {
                SpecialOfferMiniPack mini = combo.miniPacks[i];
                AddOfferView(mini.Id, combo.OfferVersion);
            }
        }
        else
        {
            AddOfferView(offer.Id, offer.OfferVersion);
        }
    }

    public void AddOfferView(string offerId, int offerVersion)
    {
        int index = viewedOffers.FindIndex(x => x.Id == offerId);

        if (index != -1)
        {
            // The stored version only grows, so viewing an older version again never lowers it.
            viewedOffers[index].OfferVersion = Mathf.Max(viewedOffers[index].OfferVersion, offerVersion);
        }
        else
        {
            viewedOffers.Add(new IAPHistoryViewedOffer(offerId, offerVersion));
        }
    }

    public void ClearViewedOffers()
    {
        viewedOffers.Clear();
    }

    public bool IsOfferViewed(SpecialOffer offer)
    {
        // A combined offer counts as viewed only if every mini-pack was viewed at the combo's
        // version; one with no mini-packs counts as viewed.
        if (offer is CombinedSpecialOffer)
        {
            CombinedSpecialOffer combo = offer as CombinedSpecialOffer;
            for (int i = 0; i < combo.miniPacks.Count; i++)
            {
                SpecialOfferMiniPack mini = combo.miniPacks[i];
                if(!IsOfferViewed(mini.Id, combo.OfferVersion))
                {
                    return false;
                }
            }
            return true;
        }
        else
        {
            return IsOfferViewed(offer.Id, offer.OfferVersion);
        }
    }

    public bool IsOfferViewed(string offerId, int offerVersion)
    {
        int index = viewedOffers.FindIndex(x => x.Id == offerId);
        // Viewed when the recorded version is at least the one asked for: with 3 recorded, asking
        // for 4 gives false and asking for 3 gives true.
        return index != -1 && !(viewedOffers[index].OfferVersion < offerVersion);
    }

	public bool IsProductPurchased(IAPProduct product)
	{
		if (product == null)
		{
			return false;
		}

		IAPHistoryItem item = items.Find(x => x.ProductKey == product.HistoryKey);

		if (item != null)
		{
			// A plain product counts as purchased once any record exists; an offer product also
			// needs the recorded OfferVersion to reach the product's OfferVersion.
			return !product.IsOfferProduct || !(item.OfferVersion < product.OfferVersion);
		}

		return false;
	}

	public int GetDaysWithoutPurchase()
	{
		// Counts from the later of the last purchase and the first launch. LastPurchaseUnixTime
		// stays 0 until Recalculate runs, so the first-launch time is used until then.
		int elapsedSeconds = DateTimeUtils.GetCurrentTime() - Mathf.Max(LastPurchaseUnixTime, FirstLaunchUnixTime);

		if (elapsedSeconds > 0)
		{
			TimeSpan timeSpan = new TimeSpan(0, 0, elapsedSeconds);
			// Whole days, truncated: 200000 seconds is 2 days plus 27200 seconds, so the result is
			// 2.
			return timeSpan.Days;
		}

		return 0;
	}

	public bool IsDepositor()
	{
		return items.Count > 0;
	}

	public void Recalculate()
	{
		// With no records, LastPurchaseUnixTime keeps its current value.
		if (items.Count > 0)
		{
			LastPurchaseUnixTime = items.Max(x =>x.LastPurchaseUnixTime);
		}
	}

	public int GetTotalMoneySpentCeil()
	{
		// Rounds up, so 4.01 becomes 5.
		return Mathf.CeilToInt(TotalMoneySpent);
	}

	public int GetTotalDepositsCount()
	{
		// Sums PurchaseCount over all records, so repeat purchases of one product each count.
		return items.Count > 0 ? items.Sum(x => x.PurchaseCount) : 0;
	}

    public void ClearBeforeLevels()
    {
        DepositsBeforeLevel = 0;
        NewDepositBeforeLevel = false;
        GrossBeforeLevel = 0;
    }

	public int GetProductPurchasesCount(IAPProduct product)
	{
		// Looks the record up by product.Key and returns 0 when none matches.
		IAPHistoryItem item = items.Find(x => x.ProductKey == product.Key);
		return item != null ? item.PurchaseCount : 0;
	}
    #endregion


    public void OnDeserialize()
    {
    }

    public void OnSerialize()
    {
    }
}
