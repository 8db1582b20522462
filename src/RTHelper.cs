/*
 * Builds a dictionary by pairing each key with the value at the same index.
 */
using System.Collections.Generic;
using System.Linq;

public static class RTHelper
{
    public static Dictionary<T, U> CreateDictionary<T, U>(IEnumerable<T> keys, IList<U> values)
    {
        return keys.Select((k, i) => new { k, v = values[i] }).ToDictionary(x => x.k, x => x.v);
    }
}
