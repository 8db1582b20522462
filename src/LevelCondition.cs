/*
 * Serializable condition matching a level by type, key and level number; IsReady sends a comparer
 * to one of five checks, each of which first requires an exact type and key match. The checks
 * treat the stored level as a threshold on the argument: a stored level of 5 is GreaterEqual-ready
 * for arguments of 5 or more, Greater-ready from 6, and LessEqual-ready for 5 or less.
 */
using Match3Engine;
using System;
using UnityEngine;

[Serializable]
public class LevelCondition
{
    public Match2Type match2Type;
    public string match2TypeKey;
    public int match2Level;
    public string abGroup;
    public string AdditionGroup;

    public bool IsReady(ComparerType comparerType, Match2Type match2Type, string match2TypeKey, int match2Level)
    {
        switch (comparerType)
        {
            case ComparerType.Equal: return IsEqual(match2Type, match2TypeKey, match2Level);
            case ComparerType.GreaterEqual: return IsGreaterEqual(match2Type, match2TypeKey, match2Level);
            case ComparerType.LessEqual: return IsLessEqual(match2Type, match2TypeKey, match2Level);
            case ComparerType.Greater: return IsGreater(match2Type, match2TypeKey, match2Level);
            case ComparerType.Less: return IsLess(match2Type, match2TypeKey, match2Level);
            // Any comparer value outside the five handled cases reports not ready.
            default: return false;
        }
    }

    public bool IsEqual(Match2Type match2Type, string match2TypeKey, int match2Level)
    {
        return this.match2Type == match2Type && this.match2TypeKey == match2TypeKey && this.match2Level == match2Level;
    }

    public bool IsGreaterEqual(Match2Type match2Type, string match2TypeKey, int match2Level)
    {
        // Reads as argument >= stored: stored 5 with argument 7 passes, with argument 4 fails.
        return this.match2Type == match2Type && this.match2TypeKey == match2TypeKey && this.match2Level <= match2Level;
    }

    public bool IsLessEqual(Match2Type match2Type, string match2TypeKey, int match2Level)
    {
        return this.match2Type == match2Type && this.match2TypeKey == match2TypeKey && this.match2Level >= match2Level;
    }

    public bool IsGreater(Match2Type match2Type, string match2TypeKey, int match2Level)
    {
        return this.match2Type == match2Type && this.match2TypeKey == match2TypeKey && this.match2Level < match2Level;
    }

    public bool IsLess(Match2Type match2Type, string match2TypeKey, int match2Level)
    {
        return this.match2Type == match2Type && this.match2TypeKey == match2TypeKey && this.match2Level > match2Level;
    }
}
