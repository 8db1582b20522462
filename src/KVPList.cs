using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A dictionary that the engine can serialize: keys and values in two lists, paired by index.
/// Enumerates the pairs in order.
/// </summary>
[Serializable]
public class KVPList<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
{
    public List<TKey> Keys = new List<TKey>();
    public List<TValue> Values = new List<TValue>();

    public KVPList()
    {
    }

    public KVPList(List<TKey> keys, List<TValue> values)
    {
        Keys = keys;
        Values = values;
    }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        int count = Math.Min(Keys.Count, Values.Count);
        for (int i = 0; i < count; i++)
            yield return new KeyValuePair<TKey, TValue>(Keys[i], Values[i]);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
