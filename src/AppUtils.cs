/*
 * Static helpers for device and platform details, time, URLs, mail links and logging. Several of
 * these feed GetReportIssueText, which fills a fixed support-message template with user, device
 * and game values.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public static class AppUtils
{
    private static Regex _osVersionRegex = new Regex(@"\d+\.\d+(\.\d+)?");

    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static string GetSyncString()
    {
        return GetDeviceId();
    }

    public static string GetQueryString()
    {
        // Split on '?' takes the second segment, so "page?a=1" gives "a=1"; if the URL holds a
        // second '?', only the text between the first and second is returned.
        int questionIndex = Application.absoluteURL.IndexOf("?");
        return questionIndex == -1 ? string.Empty : Application.absoluteURL.Split("?"[0])[1];
    }

    public static void LogToUnityServer(string s)
    {
        // Wrapping the text in an Exception makes Unity log it at exception level, with the
        // message and a stack trace.
        Debug.LogException(new Exception(s));
    }

    public static void OpenLinkInNewTab(string url)
    {
        Application.OpenURL(url);
    }

    public static void SendEmail(string email, string subject, string body)
    {
        string mailto = string.Format("mailto:{0}?subject={1}&body={2}", email, EscapeURL(subject), EscapeURL(body));
        Application.OpenURL(mailto);
    }

    public static string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public static string GetReportIssueText(int coins, int level)
    {
        // The template lines contain placeholders {0} to {7}, which match the argument order
        // below; any new line with literal braces would make string.Format throw.
        string text = string.Join("\n", new[]
        {
            "By sending this message you agree to provide us the information that might be private for you:",
            "Game id {0}",
            "Platform {1}",
            "Device model {2}",
            "Version of the game {3}",
            "RAM {4}",
            "Device id {5}",
            "Coins {6}",
            "Level {7}",
            "This information is necessary for us to better and faster understand the problem that you've faced and provide the help. Please, do not send these details if you do not want to share this information.",
            "Please, provide also your own description of the problem and try to be as much detailed as possible.",
        });
        text = string.Format(text,
            GetActualUserId(),
            GetCurrentPlatform(),
            GetDeviceModel(),
            Application.version,
            GetSystemMemoryMB(),
            GetDeviceId(),
            coins,
            level);

        return text;
    }

    public static void ShowInviteButton()
    {
        
    }

    public static void ShowFacebookIdInWeb()
    {
        
    }

    public static string GetSystemMemoryMB()
    {
        // systemMemorySize is reported in megabytes, so 4096 becomes "4096MB".
        return string.Format("{0}MB", SystemInfo.systemMemorySize);
    }

    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetActualUserId()
    {
        return GameServer.Instance.GetActualId;
    }

    public static long GetCurrentUnixTimestampMillis()
    {
        // Truncates the fractional milliseconds elapsed since the UTC Unix epoch.
        return (long) (DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
    }

    public static string GetDeviceModel()
    {
        return SystemInfo.deviceModel; // Use SystemInfo.deviceName instead if want more strict.
    }

    public static string GetOperatingSystem()
    {
        return SystemInfo.operatingSystem;
    }

    public static string GetAdvertisingId()
    {
        return string.Empty;
    }

    public static string GetInstallReferrer()
    {
        return AndroidUtils.GetInstallReferrer();
    }

    public static string GetMobileOSVersion()
    {
        // This is a hacky implementation, but it's working
        // Example: "Android OS 4.4.2 / API-19 (KOT49H/G9250XXU1ANG2)"

        var osVersion = SystemInfo.operatingSystem;
        // Takes the first dotted number in the string, for example "4.4.2" in the sample above;
        // when nothing matches, the whole operating-system string is returned.
        var match = _osVersionRegex.Match(osVersion);

        if (match.Success)
        {
            osVersion = match.Groups[0].Value;
        }

        return osVersion;
    }

    public static void EnableScreenSleep(bool value)
    {
        // True hands the timeout back to the system setting, and false keeps the screen on.
        Screen.sleepTimeout = value ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
    }

    public static string GetScreenResolutionString()
    {
        return string.Format("{0} x {1}", Screen.currentResolution.width, Screen.currentResolution.height);
    }

    public static string GetCurrentPlatform()
    {
        // Returns a constant, whatever the actual runtime platform is.
        return "android";
    }
}
