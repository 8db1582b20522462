/*
 * Converts between Dictionary and KVPList, which is built from separate key and value lists.
 */
using System.Collections.Generic;
using System.Linq;

public static class KVPDictionaryExtensions
{
    public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this KVPList<TKey, TValue> d)
    {
        // Pairs keys and values by position; duplicate keys make ToDictionary throw.
        return RTHelper.CreateDictionary(d.Keys, d.Values);
    }

    public static KVPList<TKey, TValue> ToKVPList<TKey, TValue>(this IDictionary<TKey, TValue> d)
    {
        return new KVPList<TKey, TValue>(d.Keys.ToList(), d.Values.ToList());
    }
}
