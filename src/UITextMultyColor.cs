/*
 * Builds two-part rich text with a color tag before each part, e.g. ("Hi ", "#FF0000") and ("you",
 * "#922500") give <color=#FF0000>Hi <color=#922500>you.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UITextMultyColor
{
    public const string COLOR_BROWN_KEY = "#922500";
    public const string COLOR_RED_KEY = "#FF0000";
    public const string COLOR_LIGHT_RED_KEY = "#FF4E4E";

    public static string GetStringWithColorKeys(KeyValuePair<string,string> firstPartData, KeyValuePair<string, string> secondPartData)
    {
        return GetTagFromColor(firstPartData.Value) + firstPartData.Key + GetTagFromColor(secondPartData.Value) + secondPartData.Key;
    }

    private static string GetTagFromColor(string color)
    {
        // Tags are not closed, so the second color runs to the end of the text.
        string value = "<color=key>";
        return value.Replace("key", color);
    }
}
