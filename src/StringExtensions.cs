/*
 * Turns the five predefined XML entity references back into their characters. Null or empty input
 * is returned as is, and numeric character references are left unchanged.
 */
using System;

public static class StringExtensions
{
    public static string UnescapeXML(this string s)
    {
        if (string.IsNullOrEmpty(s)) return s;
        
        string returnString = s;
        returnString = returnString.Replace("&apos;", "'");
        returnString = returnString.Replace("&quot;", "\"");
        returnString = returnString.Replace("&gt;", ">");
        returnString = returnString.Replace("&lt;", "<");
        // Replaced last, so "&amp;lt;" becomes "&lt;" rather than "<".
        returnString = returnString.Replace("&amp;", "&");
        
        return returnString;
    }
}
