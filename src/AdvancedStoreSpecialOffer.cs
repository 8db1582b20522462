using System.Collections.Generic;
using GS.Models.Responses;

/// <summary>
/// Store offer limited to player segments: available only while one of its segments is active.
/// </summary>
public class AdvancedStoreSpecialOffer : StoreSpecialOffer
{
    private readonly List<OfferSegment> _segments = new List<OfferSegment>();

    protected override void InitByResponse(ResponseOffer response)
    {
        base.InitByResponse(response);
        // Segment ids the controller does not know are dropped, as for mini packs.
        foreach (var responseSegment in response.Segments)
        {
            var segment = GameController.Instance.SpecialOffers.GetSegmentById(responseSegment.Id);
            if (segment != null)
            {
                _segments.Add(segment);
            }
        }
    }

    public override bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        if (!_segments.Exists(x => x.IsActive()))
        {
            GameController.Instance.SpecialOffers.LogDebugInfo("offer availability check: no active segment");
            return false;
        }
        return base.IsAvailableOnLocation(location);
    }
}
