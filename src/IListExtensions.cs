/*
 * True only for indexes 0 to Count-1, so false for every index on an empty list.
 */
using System.Collections.Generic;

public static class IListExtensions
{
    public static bool InBounds<T>(this IList<T> list, int i)
    {
        return i > -1 && i < list.Count;
    }
}
