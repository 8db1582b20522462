using Assets.Scripts.Core;
using GS.Models.Responses;
using OfferSegments;

/// <summary>
/// A group of players an offer is meant for: depositor or not, with bounds on the last deposit
/// (days ago and value), the largest deposit, days since the first launch and the level.
/// </summary>
public class OfferSegment
{
    private const int SecondsInDay = 86400;

    public string Id { get; private set; }
    public bool IsDepositor { get; private set; }

    private SegmentRange _lastDepositDays;
    private SegmentRange _lastDepositValue;
    private SegmentRange _maxDepositValue;
    private SegmentRange _daysFromRegistration;
    private SegmentRange _level;

    public static OfferSegment CreateSegmentByResponse(ResponseOffer.Segment response)
    {
        return new OfferSegment
        {
            Id = response.Id,
            IsDepositor = response.IsDepositor,
            _lastDepositDays = new SegmentRange(response.LastDepositTimeMin, response.LastDepositTimeMax),
            _lastDepositValue = new SegmentRange(response.LastDepositValueMin, response.LastDepositValueMax),
            _maxDepositValue = new SegmentRange(response.MaxDepositValueFrom, response.MaxDepositValueTo),
            _daysFromRegistration = new SegmentRange(response.DaysFromRegistrationMin, response.DaysFromRegistrationMax),
            _level = new SegmentRange(response.LevelMin, response.LevelMax)
        };
    }

    /// <summary>
    /// The deposit bounds apply to depositors only, since others have no deposit to measure.
    /// </summary>
    public bool IsActive()
    {
        var history = StorageController.Instance.IAPHistory;
        bool depositor = history.IsDepositor();
        if (depositor != IsDepositor)
        {
            return false;
        }
        if (depositor && (!_lastDepositDays.Contains(history.GetDaysWithoutPurchase())
                          || !_lastDepositValue.Contains(history.LastDepositValue)
                          || !_maxDepositValue.Contains(history.MaxDepositValue)))
        {
            return false;
        }
        int daysFromRegistration = (DateTimeUtils.GetCurrentTime() - history.FirstLaunchUnixTime) / SecondsInDay;
        return _daysFromRegistration.Contains(daysFromRegistration)
               && _level.Contains(GameController.Instance.GetMatch3Level());
    }
}
