/*
 * Sub-offer of a combined special offer: it is built from a response, links to segments known to
 * the special offers controller, and is available while one of them is active. Priority and Use
 * come from the parent set through SetParentOffer, so reading either before that call throws.
 */
using OfferSegments;
using System.Collections.Generic;
using GS.Models.Responses;
using UnityEngine;

public abstract class SpecialOfferMiniPack : ISpecialOffer
{
    public string Id { get; set; }
    public CurrencyType CurrencyType { get; set; }
    public RewardsList RewardsList { get; set; }
    public int Percent { get; set; }
    public int OfferVersion { get; set; }
    public string AssetName { get; set; }
    public string Group { get; set; }

    private List<OfferSegment> _segments = new List<OfferSegment>();
    public SpecialOffer parrentOffer;

    public SpecialOfferLocation locationFlags;

    public bool oneTimePurchase;
    public string currentSegmentOfferID;

    /// <summary>
    /// This factory always builds a StoreSpecialOfferMiniPack, whatever the response holds.
    /// </summary>
    public static SpecialOfferMiniPack CreateSpecialOfferByResponse(ResponseOffer response)
    {
        var offer = new StoreSpecialOfferMiniPack();
        offer.InitByResponse(response);
        return offer;
    }

    public virtual bool IsInitialized()
    {
        return true;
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
        return string.Format("{0}%", Percent);
    }

    public virtual void Use()
    {
        parrentOffer.Use();
    }

    public virtual void SetParentOffer(SpecialOffer parrent)
    {
        parrentOffer = parrent;
        // The version is copied once here, so a later change to the parent's version does not
        // reach the pack.
        OfferVersion = parrent.OfferVersion;
    }

    public virtual void InitByResponse(ResponseOffer response)
    {
        Id = response.Id;
        RewardsList = new RewardsList(response.Rewards, CurrencySource.SpecialOffer);
        Percent = response.Percent;

        locationFlags = (SpecialOfferLocation)System.Enum.Parse(typeof(SpecialOfferLocation), response.Location, true);

        AssetName = response.Asset;
        Group = response.Group;
        oneTimePurchase = response.Once;

        LinkSegments(response);
    }

    /// <summary>
    /// The first active segment wins and its id goes into currentSegmentOfferID; when no segment is
    /// active, the field keeps its earlier value and the method returns false.
    /// </summary>
    public bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        var activeSegment = _segments.Find(x => x.IsActive());

        if (activeSegment != null)
        {
            currentSegmentOfferID = activeSegment.Id;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Segment ids the controller does not know are skipped, so a pack can end with no segments and
    /// then never be available.
    /// </summary>
    private void LinkSegments(ResponseOffer response)
    {
        for (var i = 0; i < response.Segments.Count; i++)
        {
            var itemName = response.Segments[i].Id;
            var segment = GameController.Instance.SpecialOffers.GetSegmentById(itemName);

            if (segment != null)
            {
                _segments.Add(segment);
            }
        }
    }

    /// <summary>
    /// Packs are never timed: IsTimedOffer is false, GetSecondsLeft is a fixed 1, and Expired is
    /// false.
    /// </summary>
    public bool IsTimedOffer()
    {
        return false;
    }

    public int GetSecondsLeft()
    {
        return 1;
    }

    public abstract bool IsSoldOut();  

    public int Priority => parrentOffer.Priority;

    public SpecialOfferLocation LocationFlags => locationFlags;

    public bool OneTimePurchase => oneTimePurchase;

    public bool Expired => false;
}
