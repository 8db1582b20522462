/*
 * A generic ScriptableObject base that loads its single asset lazily from Resources, using the
 * concrete type's name, and caches it.
 */
using UnityEngine;

public class AutoCreatedScriptableObject<T> : ScriptableObject where T : AutoCreatedScriptableObject<T>
{
    static T _asset;

    public static T Asset
    {
        get
        {
            // The cast to object compares plain references and skips Unity's overloaded null
            // check. A null result from Load is retried on the next access.
            if ((object)_asset == null)
                _asset = Resources.Load<T>(typeof(T).Name);

            return _asset;
        }
    }
}
