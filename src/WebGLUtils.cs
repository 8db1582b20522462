/*
 * Pulls app request ids out of the page query string, while the other browser queries throw
 * NotSupportedException and AppFocus does nothing.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public static class WebGLUtils
{
    /// <summary>
    /// Captures the digits and commas after "&amp;request_ids=", so a parameter with no ampersand
    /// before it is not matched.
    /// </summary>
    private static Regex _requestIdRegex = new Regex(@"&request_ids=([\d,]+)");

    public static void AppFocus()
    {
    }

    public static string GetBrowserVersion()
    {
        throw new NotSupportedException("Not supported on this platform");
    }

    public static string GetOperatingSystem()
    {
        throw new NotSupportedException("Not supported on this platform");
    }

    public static string GetUserAgentString()
    {
        throw new NotSupportedException("Not supported on this platform");
    }

    public static string[] GetAppRequestIds()
    {
        string fragmentPart = AppUtils.GetQueryString();

        // Unescaping twice decodes a value encoded twice, e.g. %2526 becomes %26 and then &.
        fragmentPart = WWW.UnEscapeURL(fragmentPart);
        fragmentPart = WWW.UnEscapeURL(fragmentPart);

        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log(fragmentPart);
        }

        Match idsMatch = _requestIdRegex.Match(fragmentPart);

        if (idsMatch.Success)
        {
            // E.g. "&request_ids=12,34" returns "12" and "34"; null means no ids were found.
            return idsMatch.Groups[1].Value.Split(',');
        }

        return null;
    }
}
