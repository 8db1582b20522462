/*
 * Holds the data a daily bonus window is built from: the list of per-day reward entries and the
 * reward product for the current day.
 */
using System.Collections.Generic;
using Products;

public class DailyBonusWindowContent
{
    public List<DailyBonusRewardData> DaysData { get; private set; }
    public BaseProduct CurrentDayReward { get; private set; }

    public DailyBonusWindowContent(List<DailyBonusRewardData> daysData, BaseProduct currentDayReward)
    {
        DaysData = daysData;
        CurrentDayReward = currentDayReward;
    }
}
