using System;
using System.Text.RegularExpressions;

/// <summary>
/// Text helpers of the dialogues, mails and timers.
/// </summary>
public static class TextUtils
{
    private static readonly Regex UserInputTag = new Regex("%([A-Za-z0-9_]+)%");

    /// <summary>
    /// Puts what the player typed in (GameController's user input: %name%, %ranch_name%, ...) into
    /// the text. A tag the player has not filled is removed, or kept when keepMissing is set.
    /// </summary>
    public static string ReplaceDialogueTextByUserInput(string text, bool keepMissing)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        return UserInputTag.Replace(text, match =>
        {
            string key = match.Groups[1].Value;
            if (GameController.HasInstance && GameController.Instance.HasUserInput(key))
                return GameController.Instance.GetUserInput(key);
            return keepMissing ? match.Value : string.Empty;
        });
    }

    /// <summary>
    /// A time left in the localized timer formats: days and hours, hours and minutes, or minutes
    /// and seconds. A negative time shows as zero.
    /// </summary>
    public static string SecondsToText(int seconds)
    {
        TimeSpan time = TimeSpan.FromSeconds(Math.Max(0, seconds));
        if (time.Days > 0)
            return string.Format(Language.Get("TimerFormat.Days", "Common"), time.Days, time.Hours);
        if (time.Hours > 0)
            return string.Format(Language.Get("TimerFormat.Hours", "Common"), time.Hours, time.Minutes);
        return string.Format(Language.Get("TimerFormat.Minutes", "Common"), time.Minutes, time.Seconds);
    }
}
