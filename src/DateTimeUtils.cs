using System;

/// <summary>
/// Game time as whole Unix seconds (UTC), the unit that the saves and the server use.
/// </summary>
public static class DateTimeUtils
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private static int _lastSafeTime;

    public static int GetCurrentTime()
    {
        return DateTimeToUnixTime(DateTime.UtcNow);
    }

    /// <summary>
    /// Like GetCurrentTime, but never earlier than a value it already returned in this run, so a
    /// clock set back while the game runs does not move timers backwards.
    /// </summary>
    public static int GetCurrentTimeSafe()
    {
        _lastSafeTime = Math.Max(_lastSafeTime, GetCurrentTime());
        return _lastSafeTime;
    }

    public static DateTime UnixTimeToDateTime(int unixTime)
    {
        return UnixEpoch.AddSeconds(unixTime);
    }

    public static int DateTimeToUnixTime(DateTime date)
    {
        if (date.Kind == DateTimeKind.Local)
            date = date.ToUniversalTime();
        return (int)(date - UnixEpoch).TotalSeconds;
    }

    /// <summary>
    /// Reads a date written as the number yyyyMMdd (20190315 is 15 March 2019). A number that is no
    /// such date gives the Unix epoch.
    /// </summary>
    public static DateTime ParseIntDate(int date)
    {
        int year = date / 10000, month = date / 100 % 100, day = date % 100;
        if (year < 1 || month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month))
            return UnixEpoch;
        return new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc);
    }

    /// <summary>
    /// By the player's local hour: morning 6-11, day 12-17, evening 18-21, night 22-5.
    /// </summary>
    public static bool IsTimeOfDay(TimeOfDay timeOfDay)
    {
        int hour = DateTime.Now.Hour;
        TimeOfDay now = hour >= 6 && hour < 12 ? TimeOfDay.Morning
            : hour >= 12 && hour < 18 ? TimeOfDay.Day
            : hour >= 18 && hour < 22 ? TimeOfDay.Evening
            : TimeOfDay.Night;
        return now == timeOfDay;
    }
}
