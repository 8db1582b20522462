/*
 * Special offers built from server responses: one factory picks a plain or an advanced store offer
 * by segment count, another always builds a combined offer, and InitByResponse copies the response
 * fields. IsAvailableOnLocation runs an ordered chain of gates and logs the first one that fails.
 * CombinedSpecialOffer rebuilds its visible mini packs from its segment packs on every
 * availability check.
 */
using Assets.Scripts.Core;
using OfferSegments;
using System;
using System.Collections.Generic;
using System.Linq;
using GS.Models.Responses;
using UnityEngine;

public abstract class SpecialOffer : ISpecialOffer
{
    public string Id { get; private set; }

    public CurrencyType CurrencyType { get; private set; }
    public RewardsList RewardsList { get; private set; }

    public string AssetName { get; private set; }
    public string Group { get; private set; }
    public SpecialOfferLocation LocationFlags { get; private set; }
    public int Percent { get; private set; }

    public int MinLevel { get; private set; }
    public int MinBuildNumber { get; private set; }
    public int MaxBuildNumber { get; private set; }

    public bool OneTimePurchase { get; private set; }

    public int DaysWithoutPurchase { get; private set; }
    public int DaysWithoutPurchaseFromLaunch { get; private set; }

    public float WastedMoney { get; private set; }
    public int MinWastedMoney { get; private set; }
    public int MaxWastedMoney { get; private set; }

    public string PurchasedOffer { get; private set; }

    public int Priority { get; private set; }

    public int LastRecoveryTime { get; private set; }
    public int OfferVersion { get; private set; }

    public int StartTime { get; private set; }
    public int EndTime { get; private set; }

    public static SpecialOffer CreateSpecialOfferByResponse(ResponseOffer response)
    {
        // Zero segments gives a StoreSpecialOffer and any segment gives an
        // AdvancedStoreSpecialOffer; Segments must be non-null here or the count read throws.
        var offer = response.Segments.Count <= 0 ? new StoreSpecialOffer() : new AdvancedStoreSpecialOffer();
        offer.InitByResponse(response);
        return offer;
    }

    public static SpecialOffer CreateCombineSpecialOfferByResponse(ResponseOffer response)
    {
        var offer = new CombinedSpecialOffer();
        offer.InitByResponse(response);
        return offer;
    }

    public virtual string GetLocalizedOldPriceText()
    {
        return "old";
    }

    public virtual string GetLocalizedNewPriceText()
    {
        return "new";
    }

    public virtual string GetPercentText()
    {
        return Percent.ToString();
    }

    public abstract void Use();

    public abstract bool IsSoldOut();

    /// <summary>
    /// The gates run in order: location, build range, level, spend range, days, required purchase,
    /// expiry. The build number is read separately for each bound, so build 120 with a range of 100
    /// to 110 fails the max check.
    /// </summary>
    public virtual bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        // Passes when the argument shares at least one bit with LocationFlags, so a combined
        // location argument passes if any one of its flags matches.
        if ((LocationFlags & location) == 0)
        {
            GameController.Instance.SpecialOffers.LogDebugInfo("offer availability check: location check failed");
            return false;
        }
        if (ResourceManager.GetGeneralSettings().GetBuildNumber() < MinBuildNumber)
        {
            GameController.Instance.SpecialOffers.LogDebugInfo("offer availability check: MinBuildNumber check failed");
            return false;
        }

        if (ResourceManager.GetGeneralSettings().GetBuildNumber() > MaxBuildNumber)
        {
            GameController.Instance.SpecialOffers.LogDebugInfo("offer availability check: MaxBuildNumber check failed");
            return false;
        }

        if (GameController.Instance.GetMatch3Level() < MinLevel)
        {
            GameController.Instance.SpecialOffers.LogDebugInfo("offer availability check: MinLevel check failed");
            return false;
        }

        if (!CheckWastedMoney())
        {
            GameController.Instance.SpecialOffers.LogDebugInfo("offer availability check: CheckWastedMoney() == false");
            return false;
        }

        if (!CheckDays())
        {
            GameController.Instance.SpecialOffers.LogDebugInfo("offer availability check: CheckDays() == false");
            return false;
        }
        if (!CheckPurchasedOffer())
        {
            GameController.Instance.SpecialOffers.LogDebugInfo("offer availability check: CheckPurchasedOffer() == false");
            return false;
        }
        if (Expired)
        {
            GameController.Instance.SpecialOffers.LogDebugInfo("offer availability check: Expired == true");
            return false;
        }

        return true;
    }

    public bool IsTimedOffer()
    {
        return EndTime > 0;
    }

    /// <summary>
    /// Seconds are counted against DateTimeUtils' current time and turn negative once EndTime has
    /// passed; with EndTime 0 the result is the negated current time.
    /// </summary>
    public int GetSecondsLeft()
    {
        return EndTime - DateTimeUtils.GetCurrentTime();
    }

    public SpecialOfferSO GetOfferSO(){
        return SpecialOffersController.GetSpecialOfferSO(this); 
    }

    /// <summary>
    /// A limit of zero or less turns off that side of the range. For example, MinWastedMoney 10
    /// with MaxWastedMoney 0 passes any total of 10 or more.
    /// </summary>
    private bool CheckWastedMoney()
    {
        if (MinWastedMoney > 0)
        {
            if (StorageController.Instance.IAPHistory.GetTotalMoneySpentCeil() < MinWastedMoney)
            {
                return false;
            }
        }

        if (MaxWastedMoney > 0)
        {
            if (StorageController.Instance.IAPHistory.GetTotalMoneySpentCeil() > MaxWastedMoney)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Days since the last purchase must reach DaysWithoutPurchase. A positive
    /// DaysWithoutPurchaseFromLaunch also rejects depositors and needs the same day count to reach
    /// it, so 5 days with thresholds 3 and 7 fails.
    /// </summary>
    private bool CheckDays()
    {
        var daysWithoutPurchase = StorageController.Instance.IAPHistory.GetDaysWithoutPurchase();
        if (daysWithoutPurchase < DaysWithoutPurchase)
        {
            return false;
        }

        if (DaysWithoutPurchaseFromLaunch > 0)
        {
            if (StorageController.Instance.IAPHistory.IsDepositor())
            {
                return false;
            }

            if (daysWithoutPurchase < DaysWithoutPurchaseFromLaunch)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// An empty key passes; otherwise the product is looked up by key, and the offer passes only if
    /// the history shows that product as purchased.
    /// </summary>
    private bool CheckPurchasedOffer()
    {
        if (string.IsNullOrEmpty(PurchasedOffer))
        {
            return true;
        }

        var product = IapController.Instance.ProductsStorage.GetItemByProductKey(PurchasedOffer);
        return StorageController.Instance.IAPHistory.IsProductPurchased(product);
    }

    /// <summary>
    /// Only timed offers can expire, and an offer whose EndTime equals the current time already
    /// counts as expired.
    /// </summary>
    public bool Expired
    {
        get
        {
            return EndTime > 0 && !(EndTime > DateTimeUtils.GetCurrentTime());
        }
    }

    /// <summary>
    /// Currency is always real money. Location is parsed case-insensitively by enum name, so
    /// comma-separated names combine flags and an unknown name makes Enum.Parse throw. WastedMoney
    /// and MinWastedMoney both take WastedMoneyFrom.
    /// </summary>
    protected virtual void InitByResponse(ResponseOffer response)
    {
        Id = response.Id;

        CurrencyType = CurrencyType.RealMoney;

        RewardsList = new RewardsList(response.Rewards, CurrencySource.SpecialOffer);

        AssetName = response.Asset;
        Group = response.Group;

        LocationFlags = (SpecialOfferLocation) Enum.Parse(typeof (SpecialOfferLocation), response.Location, true);
        Percent = response.Percent;
        MinLevel = response.MinLevel;
        MinBuildNumber = response.MinBuildNumber;
        MaxBuildNumber = response.MaxBuildNumber;
        OneTimePurchase = response.Once;
        DaysWithoutPurchase = response.MinDaysWithoutPurchase;
        DaysWithoutPurchaseFromLaunch = response.DaysWithoutPurchaseFromLaunch;
        OfferVersion = response.Version;
        WastedMoney = response.WastedMoneyFrom;
        MinWastedMoney = response.WastedMoneyFrom;
        MaxWastedMoney = response.WastedMoneyTo;
        PurchasedOffer = response.Purchased;
        Priority = response.Priority;
        StartTime = response.Start;
        EndTime = response.End;
    }
}

public class CombinedSpecialOffer : SpecialOffer
{
    public event Action OnUpdatePacks;
    public List<SpecialOfferMiniPack> miniPacks = new List<SpecialOfferMiniPack>();
    public List<SpecialOfferMiniPack> allSegmentsPacks = new List<SpecialOfferMiniPack>();

    /// <summary>
    /// Linking the pack to its parent also copies this offer's version into the pack.
    /// </summary>
    public void AddMiniPack(SpecialOfferMiniPack mPack)
    {
        mPack.SetParentOffer(this);
        miniPacks.Add(mPack);
    }

    public void AddSegmentsPack(SpecialOfferMiniPack mPack)
    {
        mPack.SetParentOffer(this);
        allSegmentsPacks.Add(mPack);
    }

    public override string GetPercentText()
    {
        return "!!!";
    }

    /// <summary>
    /// Using the combined offer itself does nothing, so the base mini pack Use, which forwards to
    /// its parent, has no effect under this offer.
    /// </summary>
    public override void Use()
    {
    }

    /// <summary>
    /// miniPacks is cleared and refilled with every segment pack that has an active segment; the
    /// pack check depends on its segments, not on the flags passed in.
    /// </summary>
    public void UpdatePacks()
    {
        miniPacks.Clear();
        foreach (var mPack in allSegmentsPacks)
        {
            if (mPack.IsAvailableOnLocation(LocationFlags))
            {
                AddMiniPack(mPack);
            }
        }

        OnUpdatePacks.SafeCall();
    }

    /// <summary>
    /// Packs are refreshed first, even when the base gates then fail. Beyond those gates the offer
    /// needs IAP initialized, every visible pack initialized, and at least one pack not sold out.
    /// </summary>
    public override bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        UpdatePacks();
        if (!base.IsAvailableOnLocation(location))
        {
            return false;
        }

        if (!IapController.Instance.IsInitialized())
        {
            return false;
        }

        if (miniPacks.Any(x => !x.IsInitialized()))
        {
            return false;
        }

        if (IsSoldOut())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// All() on an empty list is true, so a combined offer with no visible packs counts as sold
    /// out.
    /// </summary>
    public override bool IsSoldOut()
    {
        return miniPacks.All(x => x.IsSoldOut());
    }
}
